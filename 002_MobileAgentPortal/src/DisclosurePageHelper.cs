/*
 * Builds the disclosure page's questions for the navigated product and the issue state, and
 * returns them as JSON. Each row's visibility and required flags come from its conditions, and
 * signature pads are switched off for UWP, web and TCEAPP sources. After responses are filled,
 * policies from other sources have their signature fields filtered by whether applicant and owner
 * signatures already exist. When no rows exist, every policy's disclosure section is reset
 * instead.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace MobileAgentPortal
{
    public static class DisclosurePageHelper
    {
        public static string GetDisclosurePgHtml(DRABEVODatabase dbData, PortalOutputPolicy policyXML, Screen_Navigation NavigationScreen)
        {
            var result_Query = dbData.GetDiscData(Convert.ToInt16(NavigationScreen.product_id), policyXML.PolicyControl.IssueState);
            // With no disclosure rows for this product and state, every policy gets a fresh empty
            // disclosure object, and the empty list still goes through PopulateResponse and
            // serialization.
            if (result_Query.Count == 0)
            {
                foreach (PortalOutputPoliciesPolicy p in policyXML.Policies)
                {
                    p.PortalOutputPolicyDisclosure = new PortalOutputPolicyDisclosure();
                }
            }
            else
            {
                foreach (DisclosureData disc in result_Query)
                {
                    {
                        var productCode = disc.product_id;
                        // Contains also matches sources such as QTCEAPP and ATCEAPP; for these
                        // sources signature pads are hidden, optional and skip condition
                        // evaluation.
                        if (disc.xml_control_type == "signature" && (policyXML.PolicySource == "UWP" || policyXML.PolicySource == "web" || policyXML.PolicySource.Contains("TCEAPP")))
                        {
                            disc.isVisible = false;
                            disc.disc_question_required = false;
                            continue;
                        }
                        disc.isVisible = Validator.ComputeCondition(disc.disc_question_display_condition, true, policyXML, productCode);
                        disc.disc_question_required = Validator.ComputeCondition(disc.disc_question_required_condition, disc.disc_question_required, policyXML, productCode);

                    }
                }
            }

            PolicyXMLHelper.PopulateResponse(result_Query.ToList<IQuestions>(), NavigationScreen, policyXML);

            //For UWP we only use the signature control_type
            if (policyXML.PolicySource != "UWP" && policyXML.PolicySource != "web" && policyXML.PolicySource != "QTCEAPP" && policyXML.PolicySource != "ATCEAPP")
            {
                // Reads the signatures from the app-wide DRABEVOApp.PolicyXML[0], not from the
                // policyXML argument.
                if (DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignature != "")
                {
                    // Keeps owner signature text boxes and fields that are neither signature text
                    // boxes nor owner fields; for example, OwnerSignature or
                    // ApplicantSignatureTextBox is dropped.
                    result_Query = result_Query.Where(o => (o.mapping_field.EndsWith("SignatureTextBox") && o.mapping_field.Contains("Owner")) || (!o.mapping_field.EndsWith("SignatureTextBox") && !o.mapping_field.Contains("Owner"))).ToList();
                    if (DRABEVOApp.PolicyXML[0].PolicyControl.OwnerSignature != "")
                        result_Query.RemoveAll(o => o.mapping_field.EndsWith("SignatureTextBox") && o.mapping_field.Contains("Owner"));

                }
                else
                {
                    // With no applicant signature, fields ending in Signature that are not agent
                    // or owner fields stay in the list but are hidden.
                    foreach (DisclosureData o in result_Query.ToList().Where(o => o.mapping_field.EndsWith("Signature") && !o.mapping_field.Contains("Agent") && !o.mapping_field.Contains("Owner")))
                    {
                        o.isVisible = false;
                    }
                }
                // Agent signature text boxes are removed in both branches.
                result_Query.RemoveAll(o => o.mapping_field.EndsWith("SignatureTextBox") && o.mapping_field.Contains("Agent"));

            }

            return JsonConvert.SerializeObject(result_Query, Formatting.None);
        }
    }
}
