namespace MobileAgentPortal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Xamarin.Forms;

    /// <summary>
    /// Underwriting page.
    /// </summary>
    public class UnderwritingPage : NavigationContentPage
    {
        private struct MAPPINGS
		{
        	public const string INSURED = "IN";
    		public const string SPOUSE = "SP";
    		public const string DEPENDENT = "K1";
		}

        /// <summary>Initializes a new instance of the
        /// <see cref="UnderwritingPage"/> class.</summary>
        public UnderwritingPage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnderwritingPage"/> class.
        /// </summary>
        /// <param name="html">Html.</param>
        public UnderwritingPage(string html)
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
            var returnValue = string.Empty;
            try
            {
                StringBuilder portalContent = new StringBuilder(new Config().GetHtml(nextScreen.html_file));
                string isValidJsString = string.Empty;
                string isValidJsString_SP = string.Empty;

                // Spouse and dependents count as present only when their flag is exactly "True".
                bool spousePresent = PolicyXMLHelper.GetPolicyByProduct(nextScreen.prod_code, DRABEVOApp.PolicyXML[0]).Spouse == "True";
                bool dependentPresent = PolicyXMLHelper.GetPolicyByProduct(nextScreen.prod_code, DRABEVOApp.PolicyXML[0]).Dependents == "True";

                // Two scripts come back: the first fills the validation placeholder, the second
                // the function placeholder.
                List<HealthQuestion> underwritingQues = UnderwritingPageHelper.GenerateQuestions(nextScreen.prod_code, nextScreen.state, spousePresent, dependentPresent, nextScreen, out isValidJsString, DRABEVOApp.Database, DRABEVOApp.PolicyXML[0], out isValidJsString_SP);
				UnderwritingPageHelper.PopulateResponse(underwritingQues.ToList<IQuestions>(), nextScreen, DRABEVOApp.PolicyXML[0]);
                string jsonString = JsonConvert.SerializeObject(underwritingQues, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
                portalContent.Replace("GetUnderwritingData()", jsonString);
                portalContent.Replace("/*insert validation code here*/", isValidJsString);
                portalContent.Replace("/*insert validation code here*/".Replace("validation", "function"), isValidJsString_SP);

                // Conditionally set EighteenPlus and EighteenPlusSpouse flags in JavaScript
                if (PolicyXMLHelper.GetPolicyByProduct(nextScreen.prod_code, DRABEVOApp.PolicyXML[0]).EighteenPlus == "DISCOUNT")
                {
                    // These replacements match exact template text, so different spacing leaves
                    // the default. "EighteenPlus = 'NONE'" is not part of "EighteenPlusSpouse =
                    // 'NONE'", so the two flags are set independently.
                    portalContent.Replace("EighteenPlus = 'NONE'", "EighteenPlus = 'DISCOUNT'");
                }
                if (PolicyXMLHelper.GetPolicyByProduct(nextScreen.prod_code, DRABEVOApp.PolicyXML[0]).EighteenPlusSpouse == "DISCOUNT")
                {
                    portalContent.Replace("EighteenPlusSpouse = 'NONE'", "EighteenPlusSpouse = 'DISCOUNT'");
                }

                // Conditionally set the GuaranteeIssueSet and GuaranteeIssueSetSP flags in JavaScript
                if (DRABEVOApp.PolicyXML[0].NameInfo[0].GIFlagSet == "True")
                {
                    // NameInfo index 0 drives GuaranteeIssueSet and index 1 drives
                    // GuaranteeIssueSetSP; with fewer than two entries the catch below returns an
                    // empty page.
                    portalContent.Replace("GuaranteeIssueSet = false", "GuaranteeIssueSet = true");
                }
                if (DRABEVOApp.PolicyXML[0].NameInfo[1].GIFlagSet == "True")
                {
                    portalContent.Replace("GuaranteeIssueSetSP = false", "GuaranteeIssueSetSP = true");
                }

                // Hiding the Next Page before the validation is done
				portalContent.Replace("btnNextAuthPgNonSTP\"", "btnNextAuthPgNonSTP\"  style=\"display:none\"  ");

                // Add a reference to responsive.css if needed
                if (spousePresent | dependentPresent)
                {
                    portalContent.Replace("<!--Replace LINK TO Responsive.css-->", "<link rel=\"stylesheet\" href=\"css/responsive.css\">");
                }

                ScreenQuestions = underwritingQues.ToList<IQuestions>();

                // Only the BRIVOLIO application fills the form number; a missing or null stored value
                // gives an empty string, and other applications leave the placeholder as is.
                if (DRABEVOApp.ApplicationName == "BRIVOLIO")
                {
                    if (Application.Current.Properties.ContainsKey("FormNumber") && Application.Current.Properties["FormNumber"] != null)
                    {
                        portalContent = portalContent.Replace("GetFormNumber()", Application.Current.Properties["FormNumber"].ToString());
                    }
                    else
                    {
                        portalContent = portalContent.Replace("GetFormNumber()", "");
                    }
                }

                returnValue = portalContent.ToString();
            }
            catch (Exception ex)
            {
                // Any failure while building the page is logged and an empty page returned instead
                // of throwing.
                DRABEVOApp.LogMessage("UnderwritingPage.GetScreenHtml()", ex);
                returnValue = string.Empty;
            }

            return returnValue;
        }

        /// <summary>
        /// Sets the page callback.
        /// </summary>
        /// <param name="html">Html.</param>
        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "Underwriting");
        }


        /// <summary>
        /// Processes the callback.
        /// </summary>
        /// <param name="data">Data.</param>
        public async void processCallback(string data)
        {
            var nav = this.Navigation;
            // data must be valid JSON; a missing action falls through to the save-and-navigate
            // default.
            var json = JObject.Parse(data);

            string action = "";
            if (json["action"] != null)
            {
                action = (string)json["action"];
            }
            string displayTitle, displayMessage;

            switch (action)
            {
                case "LogEvent":
                  DRABEVOApp.LogMessage("ProductsPage.processCallback() - " + (json).ToString());
                  break;
                case "Display":
                  displayTitle = (string)json["displayTitle"];
                  // displayMessage is required; non-string JSON values are shown as their JSON
                  // text.
                  displayMessage = (json["displayMessage"]).ToString();
                  this.display(displayTitle, displayMessage, "OK");
                  break;
                default:
                    var currentScreen = DeviceSpecificScreenNavigation.GetNavPageFromStack(this.Navigation);
                    DRABEVOApp.CurrentScreen = currentScreen.ContentScreenNavigation;

                    // Saving and navigation happen only on the underwriting screen. Once
                    // Submitted, answers are no longer saved, but the saved policy is still
                    // updated and navigation proceeds.
                    if (DRABEVOApp.CurrentScreen.html_file.ToLower() == "underwriting")
                    {
                                                    if (PolicyXMLHelper.GetSavedPolicyStatus(currentScreen.SavedPolicyId,
                                                                                             DRABEVOApp.DatabaseSavedData) != "Submitted")
                        {
                            // The replacement flags are reset before saving so values from an
                            // earlier save do not carry into this one.
                            UnderwritingPageHelper._showReplacementForm = false;
                            UnderwritingPageHelper._showReplacementFormSpouse = false;
                            UnderwritingPageHelper._showReplacementFormDependents = false;
            				// js call back injects the current screen key value in Policy XML. So PolicyRequirements class functions behaves based on information from Policy XML.
                            UnderwritingPageHelper.SaveHealthQuestions(data, currentScreen, DRABEVOApp.PolicyXML[0], DRABEVOApp.CurrentScreen);
                        }

                      PolicyXMLHelper.SavedPolicyUpdate(currentScreen.SavedPolicyId, DRABEVOApp.DatabaseSavedData, DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation, DRABEVOApp.PolicyXML[0], DRABEVOApp.SelectedProducts, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage, DRABEVOApp.RestService, DRABEVOApp.LoginService);
                      new DeviceSpecificScreenNavigation().NavigateToNextScreen(string.Empty, nav, data, currentScreen.SavedPolicyId);
                    }
                    break;
            }
        }
    }
}
