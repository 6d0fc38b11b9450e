/*
 * Builds the JSON for the submission page. It reads the saved policy's status and turns it into
 * either a thank-you message listing the policy numbers or a failure message. It then loads the
 * questions for the first selected product's category, using the fixed second argument 11. Only
 * the "Thank You" question is kept, with its display name overwritten by that message. When data
 * is null, nothing is loaded and an empty string is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public static class SubmissionPageHelper
    {
        /// <summary>
        /// Called when submission pg is hit, this will load the page content, fill in the submission status
        /// and serialize the result to be served off to the device.
        /// </summary>
        public static string GetSubmissionPgHtml(string data, PageQuestions[] SubmissionContent, DRABEVODatabase dbData, DRABEVODatabase dbSavedData,
            List<products> selectedProducts, long sessionSavedPolicyId)
        {
            string submissionStatus = "unsuccessful";
            string status = PolicyXMLHelper.GetSavedPolicyStatus(sessionSavedPolicyId, dbSavedData);

            // Only the exact status "Submitted" counts as success; any other value, including
            // null, gives the failure text.
            if(status == "Submitted")
            {
                submissionStatus = "Thank you for your submission. Your Policy Number(s): ";
                List<policies> policyNumbers = dbSavedData.GetSavedPolicyNumbers(sessionSavedPolicyId);
                // The numbers are joined with commas and no spaces, e.g. "A1,B2".
                var pol = String.Join(",", policyNumbers.Select(p => p.policy_number));
                submissionStatus += pol;
            }
            else
                submissionStatus = "Quote Submission Failed!";

            string submissionPageHtml = "";
            if(data != null)
            {
                // The incoming SubmissionContent is replaced here, and selectedProducts must hold
                // at least one product.
                SubmissionContent = dbData.GetApplQuestions(selectedProducts[0].category_id, 11).ToArray();
                // The Select changes the loaded question objects in place, giving each matching
                // question the status message as its display name.
                SubmissionContent = SubmissionContent.ToList().Where(o => o.description == "Thank You").Select(s =>
                {
                    s.display_name = submissionStatus;
                    
                    return s;
                }).ToArray();

                submissionPageHtml = JsonConvert.SerializeObject(SubmissionContent, Formatting.None);
            }

            return submissionPageHtml;
        }
    }
}
