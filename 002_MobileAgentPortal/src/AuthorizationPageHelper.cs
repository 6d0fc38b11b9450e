/*
 * Builds the authorization page's question data for the navigated product and the policy's issue
 * state, and returns the client script for conditional required checks. GetAuthorizationPgHtml
 * loads the questions and settles each one's visibility and required flags from signature rules,
 * policy status and evaluated conditions. It then fills responses through
 * PolicyXMLHelper.PopulateResponse, adds responses to label text, and hides owner signature fields
 * when no owner is named. The question list and its JSON go back to the caller through the ref
 * parameters. GetClientSideId supplies the element ids used in the generated script.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Validate = MobileAgentPortal.Validator;

namespace MobileAgentPortal
{
    public static class AuthorizationPageHelper
    {
        public static string GetAuthorizationPgHtml(DRABEVODatabase dbData, Screen_Navigation NavigationScreen, PortalOutputPolicy policyXML, string policyStatus, ref List<AuthData> AuthDataQuestions, ref string questFldsJson)
        {
            // Caches each display condition's result by its text, so questions that share a
            // condition evaluate it only once; null conditions are turned into empty strings below
            // because a Dictionary key cannot be null.
            Dictionary<string, bool> computedConditions = new Dictionary<string, bool>();
            var result_Query = dbData.GetAuth(Convert.ToInt32(NavigationScreen.product_id), policyXML.PolicyControl.IssueState).ToList();
            var computedClientSideConditions = new StringBuilder();
            // m advances in step with j and is the index passed to
            // PerformSignatureVisibilityLogic.
            int m = 0;
            // PerformSignatureVisibilityLogic sets this after each question; when it is false, the
            // next question skips condition evaluation and keeps the visibility and required flags
            // it was loaded with.
            bool makeControlVisible = true;
            for (int j = 0; j != result_Query.Count; m++, j++)
            {
                // Signature pads are hidden and optional unless the code runs in the SQLite
                // context or the policy comes from UWP.
                if (result_Query[j].xml_control_type == "signature" && !Queries.isSqliteContext && policyXML.PolicySource != "UWP")
                {
                    result_Query[j].isVisible = false;
                    result_Query[j].auth_question_required = false;
                    continue;
                }
                else
                {
                    // On a submitted policy, an applicant, spouse or owner signature text box that
                    // already holds a value is shown but no longer required; an empty one falls
                    // through to the later checks.
                    if (policyStatus == "Submitted" && result_Query[j].mapping_field?.IndexOf("ApplicantSignatureTextBox") > -1)
                    {
                        if (!Queries.isSqliteContext && policyXML.PolicyControl.ApplicantSignatureTextBox != "")
                        {
                            result_Query[j].isVisible = true;
                            result_Query[j].auth_question_required = false;
                            continue;
                        }
                    }
                    if (policyStatus == "Submitted" && result_Query[j].mapping_field?.IndexOf("SpouseSignatureTextBox") > -1)
                    {
                        if (!Queries.isSqliteContext && policyXML.PolicyControl.SpouseSignatureTextBox != "")
                        {
                            result_Query[j].isVisible = true;
                            result_Query[j].auth_question_required = false;
                            continue;
                        }
                    }
                    if (policyStatus == "Submitted" && result_Query[j].mapping_field?.IndexOf("OwnerSignatureTextBox") > -1)
                    {
                        if (!Queries.isSqliteContext && policyXML.PolicyControl.OwnerSignatureTextBox != "")
                        {
                            result_Query[j].isVisible = true;
                            result_Query[j].auth_question_required = false;
                            continue;
                        }
                    }
                    // On a submitted policy, any other mapping containing SignatureBox is hidden
                    // and optional outside the SQLite context.
                    if (policyStatus == "Submitted" && result_Query[j].mapping_field?.IndexOf("SignatureBox") > -1)
                    {
                        if (!Queries.isSqliteContext)
                        {
                            result_Query[j].isVisible = false;
                            result_Query[j].auth_question_required = false;
                            continue;
                        }
                    }
                    if (makeControlVisible)
                    {
                        result_Query[j].auth_question_display_condition = (result_Query[j].auth_question_display_condition == null) ? string.Empty : result_Query[j].auth_question_display_condition;
                        if (!computedConditions.ContainsKey(result_Query[j].auth_question_display_condition))
                        {
                            computedConditions.Add(result_Query[j].auth_question_display_condition, Validate.ComputeCondition(result_Query[j].auth_question_display_condition, true, policyXML, NavigationScreen.prod_code));
                        }

                        if (computedConditions.ContainsKey(result_Query[j].auth_question_display_condition))
                            result_Query[j].isVisible = computedConditions[result_Query[j].auth_question_display_condition];

                        result_Query[j].auth_question_required_condition = (result_Query[j].auth_question_required_condition == null) ? string.Empty : result_Query[j].auth_question_required_condition;

                        // Only the part before the first '#' is evaluated here, with the current
                        // required flag as the default; for example "A#B" evaluates "A" on the
                        // server, while the whole string goes to the client script below.
                        result_Query[j].auth_question_required = Validate.ComputeCondition(result_Query[j].auth_question_required_condition.Split('#')[0], result_Query[j].auth_question_required, policyXML, NavigationScreen.prod_code);

                        // Computing client side conditon for 'auth_question_required_condition-  to support conditional validations'
                        if (result_Query[j].auth_question_required_condition.IndexOf('#') != -1 && result_Query[j].isVisible && result_Query[j].control_type != "table")
                            computedClientSideConditions.Append(Validate.GetClientSideScriptForRequiredValidation(result_Query[j].auth_question_required_condition, GetClientSideId(result_Query[j]), false));

                    }

                    makeControlVisible = true;

                    makeControlVisible = PolicyXMLHelper.PerformSignatureVisibilityLogic(NavigationScreen, result_Query.ToList<IQuestions>(), m, makeControlVisible, result_Query[j], policyXML);
                }
            }

            PolicyXMLHelper.PopulateResponse(result_Query.ToList<IQuestions>(), NavigationScreen, policyXML);

            // This runs after PopulateResponse so that xml_response is filled; a label's text
            // becomes its question text, a space, then the response.
            foreach (AuthData o in result_Query.ToList().Where(o => o.control_type == "label"))
            {
                o.question_text = o.question_text + " " + o.xml_response;
            }

            //Without a named policy owner, hide the owner signature fields
            if (!policyXML.NameInfo.ToList().Any(n => n.NameType == "PO" && (n.FirstName + n.LastName) != ""))
            {
                // Matches the owner signature box, the third applicant box, and any question whose
                // text starts with the officer title prompt; a PO entry whose first and last names
                // are both empty counts as no owner.
                foreach (AuthData o in result_Query.ToList().Where(o => o.mapping_field == "OwnerSignatureTextBox" || o.mapping_field == "Applicant3SignatureTextBox"
                || (o.question_text != null && o.question_text.StartsWith("Title of Officer signing as owner"))))
                    o.isVisible = false;
            }

            // The JSON keeps hidden questions too, with their isVisible flags, and the same list
            // goes back through AuthDataQuestions.
            questFldsJson = JsonConvert.SerializeObject(result_Query, Formatting.None);
            AuthDataQuestions = result_Query;
            return computedClientSideConditions.ToString();
        }

        /// <summary>
        /// Builds the element id the client script targets: select gives id$value$section,
        /// dropdown/states gives id_section, and anything else gives id$section; for example id 12
        /// in section 3 becomes "12$3".
        /// </summary>
        private static string GetClientSideId(AuthData authQuestion)
        {
            string controlId = string.Empty;
            if (authQuestion.control_type == "select")
            {
                controlId = string.Format("{0}${1}${2}", authQuestion.id, authQuestion.authorization_question_value, authQuestion.section_id);
            }
            else if (authQuestion.control_type == "dropdown/states")
            {
                controlId = authQuestion.id.ToString() + "_" + authQuestion.section_id.ToString();
            }
            else
                controlId = authQuestion.id.ToString() + "$" + authQuestion.section_id.ToString();
            return controlId;
        }
    }
}
