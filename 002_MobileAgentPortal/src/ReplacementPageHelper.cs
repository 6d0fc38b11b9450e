/*
 * Produces the JSON question list for a product's replacement-form screen. It loads the questions
 * for the product and issue state, evaluates each question's visibility and required conditions
 * against the policy, applies signature-visibility rules, fills in stored responses and serializes
 * the array. With a single selected product and no replacement-form flag in effect, it resets the
 * form data and returns an empty string instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelraNo;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public static class ReplacementPageHelper
    {
        /// <summary>
        /// These markers are matched as substrings of a question's display condition, not as whole
        /// values.
        /// </summary>
        public const string SIGNATURE_RELATED_FIELD = "Signature";
        public const string SPOUSE_RELATED_FIELD = "Spouse";

        /// <summary>
        /// This can only narrow visibility, because it ANDs with the current value. Conditions
        /// containing "Spouse" follow the spouse flag; other signature conditions follow the
        /// primary flag. For example, with a "Spouse…Signature" condition and
        /// ShowReplacementFormSpouse false, the question is hidden. The index i must be within the
        /// array.
        /// </summary>
        public static void ShowHideSignatureBasedOnUWReplacementResponse(ReplacementFormData[] replacementData, PortalOutputPoliciesPolicy policyRepl,
           int i)
        {
            //hide signature if there is no U/W reponse in a replacement form
            if (policyRepl != null && policyRepl.PortalOutputPolicyReplacementForm != null && 
                replacementData[i].replacement_question_display_condition.Contains(SIGNATURE_RELATED_FIELD))
            {
                if (replacementData[i].replacement_question_display_condition.Contains(SPOUSE_RELATED_FIELD))
                    replacementData[i].isVisible = replacementData[i].isVisible && policyRepl.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse;
                else
                    replacementData[i].isVisible = replacementData[i].isVisible && policyRepl.PortalOutputPolicyReplacementForm.ShowReplacementForm;
            }
        }
               
        /// <summary>
        /// The caller's array is replaced through ref, so after the call it holds the computed
        /// visibility and required values even when an empty string is returned.
        /// </summary>
        public static string GetReplacementPgHtml(ref ReplacementFormData[] replacementData, DRABEVODatabase dbData, List<products> selectedProducts, PortalOutputPolicy policyXML, Screen_Navigation NavigationScreen)
        {
            // The product id goes through Convert.ToInt16, so a value outside the Int16 range
            // throws OverflowException.
            replacementData = dbData.GetReplacementFormData((int)Convert.ToInt16(NavigationScreen.product_id), policyXML.PolicyControl.IssueState).ToArray();
            var repl = PolicyXMLHelper.GetPolicyByProduct(NavigationScreen.prod_code, policyXML);
            if (selectedProducts.Count == 1)
            {
                if (repl != null && repl.PortalOutputPolicyReplacementForm != null)
                {
                    //fix for other channel apps
                    bool spouseCheck = repl.Spouse == "True";
                    // The spouse flag counts only when Spouse is the string "True". For example,
                    // ShowReplacementForm false, ShowReplacementFormSpouse true and Spouse "False"
                    // leads to the reset.
                    if (!repl.PortalOutputPolicyReplacementForm.ShowReplacementForm && !(repl.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse && spouseCheck))
                    {
                        // The two flags are saved before the reset and restored after it, so only
                        // the other answers are wiped.
                        bool primaryRFPopulated = repl.PortalOutputPolicyReplacementForm.ShowReplacementForm;
                        bool secondaryRFPopulated = repl.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse;

                        //force wipe data
                        repl.PortalOutputPolicyReplacementForm = new PortalOutputPolicyReplacementForm();
                        repl.PortalOutputPolicyReplacementForm.ShowReplacementForm = primaryRFPopulated;
                        repl.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse = secondaryRFPopulated;
                        return "";
                    }
                }                
            }

            int j = 0;
            bool PerformSignatureLogic = true;

            for (int i = 0; i < replacementData.Length; i++)
            {
                if (replacementData[i].xml_control_type == "signature" && Queries.isSqliteContext == false)
                {
                    replacementData[i].isVisible = false;
                    replacementData[i].replacement_question_required = false;
                    //portal only, no digital signatures.
                }
                else if (PerformSignatureLogic)
                {
                    // Visibility defaults to true and required defaults to the database value
                    // whenever a condition does not decide.
                    replacementData[i].isVisible = Validator.ComputeCondition(replacementData[i].replacement_question_display_condition, true, policyXML, NavigationScreen.prod_code);
                    replacementData[i].replacement_question_required = Validator.ComputeCondition(replacementData[i].replacement_question_required_condition, replacementData[i].replacement_question_required, policyXML, NavigationScreen.prod_code);
                }

                PerformSignatureLogic = true;

                // The returned flag decides whether the next question's conditions are evaluated.
                // When it is false, that question keeps its database isVisible and required
                // values. The flag passed in is always true, and j tracks i.
                PerformSignatureLogic = PolicyXMLHelper.PerformSignatureVisibilityLogic(NavigationScreen, replacementData.ToList<IQuestions>(), j, PerformSignatureLogic, replacementData[i], policyXML);
                j++;

                // This runs after the condition evaluation, so the underwriting flags can hide a
                // signature that a condition showed.
                ShowHideSignatureBasedOnUWReplacementResponse(replacementData, repl, i);
            }

            PolicyXMLHelper.PopulateResponse(replacementData.ToList<IQuestions>(), NavigationScreen, policyXML);
            return JsonConvert.SerializeObject(replacementData, Newtonsoft.Json.Formatting.None);
        }
    }
}
