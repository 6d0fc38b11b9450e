namespace MobileAgentPortal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Xamarin.Forms;

    /// <summary>
    /// Submission page.
    /// </summary>
    public class SubmissionPage : NavigationContentPage
    {
        /// <summary>Initializes a new instance of the
        /// <see cref="SubmissionPage"/> class.</summary>
        public SubmissionPage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubmissionPage"/> class.
        /// </summary>
        /// <param name="html">HTML.</param>
        public SubmissionPage(string html)
        {
            this.SetPageCallback(html);
        }

        /// <summary>Gets an HTML page with the data.</summary>
        /// <returns>The screen html.</returns>
        /// <param name="data">This the data required to generate the
        /// current screen</param>
        /// <param name="nextScreen">Next screen object containing
        /// information about the current screen to be generated</param>
        public override string GetScreenHtml(string data, Screen_Navigation nextScreen)
        {
            string submissionStatus = "unsuccessful";
            // Any saved status other than exactly "Submitted" shows the failure text.
            if (PolicyXMLHelper.GetSavedPolicyStatus(this.SavedPolicyId, DRABEVOApp.DatabaseSavedData) == "Submitted")
            {
                submissionStatus = "Thank you for your submission. Your Policy Number(s): ";

                List<policies> policyNumbers = DRABEVOApp.DatabaseSavedData.GetSavedPolicyNumbers(this.SavedPolicyId);
                // Numbers are comma-joined with no space, e.g. "A1,B2"; with no numbers the
                // message ends right after the colon.
                string policyNumbersAsString = string.Join(",", policyNumbers.Select(p => p.policy_number));
                submissionStatus += policyNumbersAsString;
            }
            else
            {
                submissionStatus = "Quote Submission Failed!";
            }

            // just to check if the value in data is proper json string.
            JObject.Parse(data);

            var jsonString = string.Empty;
            // Keeps only the "Thank You" questions for the first selected product's category and
            // overwrites each display_name with the status text before serializing; the Select
            // changes the returned objects themselves.
            jsonString = JsonConvert.SerializeObject(DRABEVOApp.Database.GetApplQuestions(DRABEVOApp.SelectedProducts[0].category_id, 11).ToList().Where(o => o.description == "Thank You").ToArray().Select(s => { s.display_name = submissionStatus; return s; }).ToArray());
            var currentHtml = new Config().GetHtml(nextScreen.html_file).Replace("GetSubmissionData()", jsonString);
            return currentHtml;
        }

        /// <summary>
        /// Sets the page callback.
        /// </summary>
        /// <param name="html">Html.</param>
        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "Submission");
        }


        /// <summary>
        /// Processes the callback.
        /// </summary>
        /// <param name="data">Data.</param>
        public async void processCallback(string data)
        {
            var nav = this.Navigation;
            // The topmost page on the navigation stack, not necessarily this instance, supplies
            // the current screen and saved policy id.
            var pageToBeAdded = (NavigationContentPage)this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 1];
            DRABEVOApp.CurrentScreen = pageToBeAdded.ContentScreenNavigation;
            new DeviceSpecificScreenNavigation().NavigateToNextScreen(string.Empty, nav, data, pageToBeAdded.SavedPolicyId);
        }
    }
}
