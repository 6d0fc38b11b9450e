/*
 * Builds the consent screen's HTML and handles the messages its web view posts back. GetScreenHtml
 * loads the screen's questions, evaluates their display and required conditions against the first
 * policy XML, fills in saved answers and injects them as JSON into the template. For BRIVOLIO it
 * may also fill in an UDV18 offer whose figures come from GetPopupVals. processCallback routes
 * each message: a DVPolicySubmit action goes to processDVPolicy, which adds the UDV18 policy and
 * its benefits and saves, while any other action stores the answers, saves the policy and moves
 * on. All shared state lives in the DRABEVOApp statics, and PolicyXML[0] is both read and changed.
 */
using Xamarin.Forms;
using TelraNo;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using MobileAgentPortal.Resources;

namespace MobileAgentPortal
{
    /// <summary>
    /// Consent screen shown in a hybrid web view; the page HTML is built from consent questions
    /// and, for BRIVOLIO, may carry a dental and vision (UDV18) offer with its premiums.
    /// </summary>
    public class ElectronicConsentPage : NavigationContentPage
    {
        /// <summary>
        /// Web view returned when the page callback is registered, kept so processDVPolicy can run
        /// CloseDVPopup in it; it stays null if SetPageCallback never runs, as with the
        /// parameterless constructor.
        /// </summary>
        private object _webView;
        public ElectronicConsentPage()
        {
        }

        /// <summary>
        /// Registers the given HTML with the shared page callback, which creates and returns the
        /// web view stored in _webView.
        /// </summary>
        public ElectronicConsentPage(string html)
        {
            SetPageCallback(html);
            var indicator = new ActivityIndicator();
        }

        /// <summary>
        /// Produces the final HTML by plain text replacement on the template named by
        /// screen.html_file. It also sets ScreenQuestions, which processCallback later reads from
        /// the top page of the navigation stack when storing answers, so this must run before the
        /// page posts them.
        /// </summary>
        public override string GetScreenHtml(string data, Screen_Navigation screen)
        {
            string questionsJson = "";
            // Questions come from the first selected product's category with a fixed second
            // argument; an empty SelectedProducts list throws here.
            PageQuestions[] questions = DRABEVOApp.Database.GetApplQuestions(DRABEVOApp.SelectedProducts[0].category_id, 8).ToArray();
            string html;

            for (int i = 0; i < questions.Length; i++)
            {
                // A question without a category id is evaluated with -1.
                int categoryId = questions[i].category_id ?? -1;
                // Visibility is passed true as its second argument, while the required flag passes
                // its own current value, so both are re-derived from their conditions on every
                // build.
                questions[i].isVisible = Validator.ComputeCondition(questions[i].screen_section_condition_display, true, DRABEVOApp.PolicyXML[0], categoryId);
                questions[i].question_is_required = Validator.ComputeCondition(questions[i].question_condition_required, questions[i].question_is_required, DRABEVOApp.PolicyXML[0], categoryId);
            }

            // Earlier responses for this screen are filled into the questions before serialising,
            // so the JSON carries both the condition results and saved answers.
            PolicyXMLHelper.PopulateResponse(questions.ToList<IQuestions>(), screen, DRABEVOApp.PolicyXML[0]);
            questionsJson = JsonConvert.SerializeObject(questions, Formatting.None);
            ScreenQuestions = questions.ToList<IQuestions>();

            html = new Config().GetHtml(screen.html_file);
            // Every occurrence of the literal text GetConsentPgData() in the template is swapped
            // for the serialized array, so the page script receives the questions inline.
            html = html.Replace("GetConsentPgData()", questionsJson);

            // The dental and vision offer is only built for the BRIVOLIO application; other apps get
            // the plain consent page.
            if (DRABEVOApp.ApplicationName == "BRIVOLIO")
            {
                List<PortalOutputPoliciesPolicy> policies = DRABEVOApp.PolicyXML[0].Policies.ToList();
                bool showDVPolicy = true;
                string productCode = string.Empty;

                // productCode holds the code of the last policy scanned before any match, so with
                // no UDV18 policy it ends as the last policy's code, and with no policies it stays
                // empty.
                foreach (PortalOutputPoliciesPolicy policy in policies)
                {
                    // Contains matches substrings, so a code such as UDV18-IN also counts as an
                    // existing UDV18 policy and hides the offer.
                    if (policy.ProductCode.Contains("UDV18"))
                    {
                        showDVPolicy = false;
                        break;
                    }
                    productCode = policy.ProductCode;
                }

                // The offer also requires at least one UDV18 product for the issue state and the
                // first insured's application age.
                if (DRABEVOApp.Database.GetProductsByStateAgeProductCode(DRABEVOApp.PolicyXML[0].PolicyControl.IssueState, DRABEVOApp.PolicyXML[0].NameInfo[0].AppAge, "UDV18").ToArray().Length == 0)
                {
                    showDVPolicy = false;
                }

                if (showDVPolicy)
                {
                    // Figures are recomputed on each build; GetPopupVals also replaces
                    // DRABEVOApp.BenefitsList as a side effect.
                    DVModel dVModel = GetPopupVals();
                    html = html.Replace("GetProductCode()", productCode);
                    html = html.Replace("DRABEVOStyle", "BRIVOLIOStyle");
                    html = html.Replace("IsDVPolicy()", "true");
                    // Amounts are rounded to two decimals and formatted with the current culture,
                    // e.g. 9.996 becomes 9.99 is wrong while 9.996 gives 10.00 and 12.3456 gives
                    // 12.35.
                    html = html.Replace("AP_BENEFIT_AMT", Math.Round(dVModel.ApSelectedBenefitAmt, 2).ToString());
                    html = html.Replace("SP_BENEFIT_AMT", Math.Round(dVModel.SpSelectedBenefitAmt, 2).ToString());
                    html = html.Replace("BENEFIT_MODE", DRABEVOApp.PolicyXML[0].PolicyControl.ModePremium);
                    html = html.Replace("AP_POLICY_FEE", Math.Round(dVModel.ApPolicyFee, 2).ToString());
                    html = html.Replace("AP_TOTAL_PREMIUM", Math.Round(dVModel.ApPolicyTotal, 2).ToString());
                    html = html.Replace("SP_TOTAL_PREMIUM", Math.Round(dVModel.SpPolicyTotal, 2).ToString());
                    html = html.Replace("AP_ANNUAL_BENEFIT", Math.Round(dVModel.ApAnnualBenefitAmt, 2).ToString());
                    html = html.Replace("SP_ANNUAL_BENEFIT", Math.Round(dVModel.SpAnnualBenefitAmt, 2).ToString());

                    // Only for a spouse quote is the exact text class="hidden" removed, and it is
                    // removed from every element that carries it, whichever section it belongs to.
                    if (dVModel.IsSpouseQuote)
                    {
                        html = html.Replace("class=\"hidden\"", "");
                    }
                }
            }

            return html;
        }

        /// <summary>
        /// Hands the HTML and this page to the shared page callback under the name
        /// ElectronicConsent; the cast fails if anything other than a HybridWebView comes back.
        /// </summary>
        public override void SetPageCallback(string html)
        {
            HybridWebView webView = (HybridWebView)DRABEVOApp.PageCallback.SetPageCallback(html, this, "ElectronicConsent");
            _webView = webView;
        }

        /// <summary>
        /// Computes applicant and optional spouse UDV18 figures from the first policy XML. The
        /// product code gets a suffix for each listed state the issue state contains, e.g. IN gives
        /// UDV18-IN, and the factor lookup uses the dash replaced by a space, UDV18 IN. The
        /// selected amount is annual benefit times mode factor, and the total adds the policy fee:
        /// annual 120 with factor 0.0833 gives 9.996, plus a fee of 2 gives 11.996.
        /// </summary>
        public DVModel GetPopupVals()
        {
            string prodcode = "UDV18";
            List<string> stateList = "IN|MO|PA".Split('|').ToList();

            foreach (string state in stateList)
            {
                if (DRABEVOApp.PolicyXML[0].PolicyControl.IssueState.Contains(state))
                {
                    prodcode = prodcode + "-" + state;
                }
            }

            PortalOutputPoliciesPolicy policy = PolicyXMLHelper.GetPolicyByProduct("UDV18", DRABEVOApp.PolicyXML[0]);
            Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childQuestions = DRABEVOApp.ChildBenefits;

            DVModel dVModel = new DVModel();

            // The first character of ModePremium picks the mode, so an empty ModePremium throws
            // here; the annual base below always uses A.
            dVModel.Baseamount = ProductsPageHelper.GetBaseAmountSum(String.Empty, DRABEVOApp.PolicyXML[0].PolicyControl.ModePremium.Substring(0, 1), false, policy);
            dVModel.AnnualBaseAmt = ProductsPageHelper.GetBaseAmountSum(String.Empty, "A", false, policy);
            // The applicant's annual benefit is looked up against the annual base amount, not the
            // mode one.
            dVModel.ApAnnualBenefitAmt = DRABEVOApp.Database.GetBenefitAmount(prodcode, "2000", "A", "UDV18", DRABEVOApp.PolicyXML[0], String.Empty, 2000, null, String.Empty, String.Empty, String.Empty, dVModel.AnnualBaseAmt, policy, DRABEVOApp.ChildBenefits, "{}");

            dVModel.ApSelectedBenefitFactor = DRABEVOApp.Database.GetFactor(DRABEVOApp.PolicyXML[0].PolicyControl.ModePremium.Substring(0, 1), prodcode.Replace("-", " "), DRABEVOApp.PolicyXML[0].PolicyControl.IssueState);
            dVModel.ApSelectedBenefitAmt = dVModel.ApAnnualBenefitAmt * dVModel.ApSelectedBenefitFactor;

            // Replaces the shared BenefitsList, which processDVPolicy later passes to
            // AddBenefitToPolicyXML after calling this method.
            DRABEVOApp.BenefitsList = DRABEVOApp.Database.GetBenefits("UDV18", DRABEVOApp.PolicyXML[0].PolicyControl.IssueState, 0, DRABEVOApp.PolicyXML[0].PolicyControl.ModePremium.Substring(0, 1), DRABEVOApp.PolicyXML[0], childQuestions, String.Empty);

            // The fee is the question_value of the first benefit whose id starts with U17FE; if
            // none matches, the fee stays 0.
            foreach (JObject obj in DRABEVOApp.BenefitsList)
            {
                string id = (string)obj["id"];

                if (id.StartsWith("U17FE"))
                {
                    dVModel.ApPolicyFee = (decimal)obj["question_value"];
                    break;
                }
            }
            dVModel.ApPolicyTotal = dVModel.ApSelectedBenefitAmt + dVModel.ApPolicyFee;

            // Any Spouse value other than the exact string False, including null, makes this a
            // spouse quote.
            if (DRABEVOApp.PolicyXML[0].Policies[0].Spouse != "False")
            {
                dVModel.IsSpouseQuote = true;
                dVModel.IsSeparator = true;
                dVModel.IsVisible = true;
                // Spouse lookups use the code with _spouse appended, e.g. UDV18-IN_spouse for the
                // benefit and UDV18 IN_spouse for the factor.
                prodcode = prodcode + "_spouse";
                dVModel.SpAnnualBenefitAmt = DRABEVOApp.Database.GetBenefitAmount(prodcode, "2000", "A", "UDV18", DRABEVOApp.PolicyXML[0], String.Empty, 2000, null, String.Empty, String.Empty, String.Empty, dVModel.AnnualBaseAmt, policy, DRABEVOApp.ChildBenefits, "{}");

                dVModel.SpSelectedBenefitFactor = DRABEVOApp.Database.GetFactor(DRABEVOApp.PolicyXML[0].PolicyControl.ModePremium.Substring(0, 1), prodcode.Replace("-", " "), DRABEVOApp.PolicyXML[0].PolicyControl.IssueState);
                dVModel.SpSelectedBenefitAmt = dVModel.SpAnnualBenefitAmt * dVModel.SpSelectedBenefitFactor;
                // The spouse total adds the applicant's fee; no separate spouse fee is looked up.
                dVModel.SpPolicyTotal = dVModel.SpSelectedBenefitAmt + dVModel.ApPolicyFee;
            }

            return dVModel;
        }


        /// <summary>
        /// Adds the UDV18 policy to the first policy XML, attaches applicant and spouse benefits as
        /// the inSubmit and spSubmit flags ask, resets its health questions, fills authorization
        /// and replacement form, saves, then closes the popup in the page. Being async void, it
        /// cannot be awaited, so processCallback returns before this finishes.
        /// </summary>
        public async void processDVPolicy(string data)
        {
            var nav = Navigation;
            // Any action other than DVPolicySubmit is ignored.
            if ((string)JObject.Parse(data)["action"] != "DVPolicySubmit")
            {
                return;
            }

            try
            {
                List<PortalOutputPoliciesPolicy> policies = DRABEVOApp.PortalPolicies;

                // The policy has to be added first so the GetPolicyByProduct lookup below can find
                // it.
                PolicyXMLHelper.AddPolicyByProduct("UDV18", "Dental And Vision Shield", "11", DRABEVOApp.PolicyXML[0], policies, "20");

                PortalOutputPoliciesPolicy policy = PolicyXMLHelper.GetPolicyByProduct("UDV18", DRABEVOApp.PolicyXML[0]);
                string inSubmit = (string)JObject.Parse(data)["inSubmit"];
                string spSubmit = (string)JObject.Parse(data)["spSubmit"];

                // Recomputing here also refreshes BenefitsList, which both AddBenefitToPolicyXML
                // calls receive.
                DVModel dVModel = GetPopupVals();
                decimal apAnnualBenefitAmount = dVModel.ApAnnualBenefitAmt;
                decimal spAnnualBenefitAmount = dVModel.SpAnnualBenefitAmt;

                decimal apSelectedBenefitAmt = dVModel.ApSelectedBenefitAmt;
                decimal spSelectedBenefitAmt = dVModel.SpSelectedBenefitAmt;


                // Both flags may be set in one message, giving applicant and spouse benefits in
                // the same submit.
                if (inSubmit == "ApplicantDV")
                {
                    JObject benefitObj = new JObject();
                    benefitObj.Add("product_code", "UDV18");
                    benefitObj.Add("id", "UDV18");
                    benefitObj.Add("desc", "Annual Benefit Amount");
                    benefitObj.Add("baseamount", "1.67");
                    benefitObj.Add("productID", "51");
                    ProductsPageHelper.AddBenefitToPolicyXML(policy, apAnnualBenefitAmount, apSelectedBenefitAmt, benefitObj, string.Empty, 2000, DRABEVOApp.PolicyXML[0], DRABEVOApp.Database, null, DRABEVOApp.BenefitsList, DRABEVOApp.AgentInfo);
                }

                if (spSubmit == "SpouseDV")
                {
                    if (policy != null)
                    {
                        // A spouse benefit is added only when the policy has none yet, so
                        // repeating the submit does not add a second one.
                        if (policy.BenefitInfoForSpouse == null)
                        {
                            JObject benefitObj = new JObject();
                            benefitObj.Add("product_code", "UDV18");
                            benefitObj.Add("id", "UDV18_spouse");
                            benefitObj.Add("desc", "Annual Benefit Amount");
                            benefitObj.Add("baseamount", "1.67");
                            benefitObj.Add("productID", "51");
                            benefitObj.Add("fldSpouse_UDV18", "on");
                            ProductsPageHelper.AddBenefitToPolicyXML(policy, spAnnualBenefitAmount, spSelectedBenefitAmt, benefitObj, string.Empty, 2000, DRABEVOApp.PolicyXML[0], DRABEVOApp.Database, null, DRABEVOApp.BenefitsList, DRABEVOApp.AgentInfo);
                        }
                    }
                }

                // Health questions are cleared first, then question 520 is answered N for each
                // submitted party, keyed 520$IN for the applicant and 520$SP for the spouse, both
                // from the same template.
                UnderwritingPageHelper.ClearHealthQuestions(policy);

                PolicyHealthQuestion policyHealthQuestion = new PolicyHealthQuestion()
                {
                    QId = "41",
                    HealthQuestionId = "520",
                    Response = "N",
                    Hq_pdfmapping = " ",
                    Pshq_pdfmapping = "CheckReplacement",
                    Control_type = "select",
                };
                if (inSubmit == "ApplicantDV")
                {
                    KeyValuePair<string, JToken> healthQuestion = new KeyValuePair<string, JToken>("520$IN", "N");
                    UnderwritingPageHelper.AddHealthQuestion(policy, healthQuestion, policyHealthQuestion);
                }
                if (spSubmit == "SpouseDV")
                {
                    KeyValuePair<string, JToken> healthQuestion1 = new KeyValuePair<string, JToken>("520$SP", "N");
                    UnderwritingPageHelper.AddHealthQuestion(policy, healthQuestion1, policyHealthQuestion);
                }

                if (policy != null)
                {
                    // Authorization is taken by reference from the first policy only when this
                    // policy has none; the freshly constructed object is replaced at once.
                    PortalOutputPolicyAuthorization pauth = DRABEVOApp.PolicyXML[0].Policies[0].PortalOutputPolicyAuthorization;
                    if (policy.PortalOutputPolicyAuthorization == null)
                    {
                        policy.PortalOutputPolicyAuthorization = new PortalOutputPolicyAuthorization();
                        policy.PortalOutputPolicyAuthorization = pauth;
                    }
                }

                if (policy != null)
                {
                    // A replacement form with every show flag false is set only when none exists.
                    if (policy.PortalOutputPolicyReplacementForm == null)
                    {
                        policy.PortalOutputPolicyReplacementForm = new PortalOutputPolicyReplacementForm()
                        {
                            ShowReplacementForm = false,
                            ShowReplacementFormSpouse = false,
                            ShowReplacementFormDependents = false
                        };
                    }
                }

                // A failed save is logged and reported in an alert on the main thread, but the
                // popup still closes.
                try
                {
                    NavigationContentPage navigationPage = (NavigationContentPage)nav.NavigationStack[nav.NavigationStack.Count - 1];
                    // Saves only when the saved status is not Submitted and the top page has a
                    // positive saved id; unlike processCallback it passes no current screen.
                    if ((PolicyXMLHelper.GetSavedPolicyStatus(navigationPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData) != "Submitted") && navigationPage.SavedPolicyId > 0)
                    {
                        await PolicyXMLHelper.SavedPolicyUpdate(navigationPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData, null, DRABEVOApp.ScreensNavigation, DRABEVOApp.PolicyXML[0], DRABEVOApp.SelectedProducts, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage, DRABEVOApp.RestService, DRABEVOApp.LoginService);
                    }
                }
                catch (Exception updateException)
                {
                    DRABEVOApp.LogMessage("DVPopup.Submit()", updateException);
                    Device.BeginInvokeOnMainThread(() => ShowDVSubmitError());
                }

                string js = string.Format("CloseDVPopup()");
                DRABEVOApp.PageCallback.addJSScript(_webView, js);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Receives JSON posted by the page script, which must carry an action field.
        /// DVPolicySubmit is dispatched without awaiting and the page stays put; any other action
        /// stores answers, saves and always navigates onward, with success telling the navigator
        /// whether the save worked.
        /// </summary>
        public async void processCallback(string data)
        {
            var nav = Navigation;
            bool onlineStatus = true;
            Exception ex;
            var deviceSpecificNavigation = new DeviceSpecificScreenNavigation();

            if (((string)JObject.Parse(data)["action"] == "DVPolicySubmit"))
            {
                processDVPolicy(data);
            }
            else
            {
                NavigationContentPage navigationPage = (NavigationContentPage)nav.NavigationStack[nav.NavigationStack.Count - 1];                
                DRABEVOApp.CurrentScreen = navigationPage.ContentScreenNavigation;
                // Acts only when the current screen's html_file equals this class name ignoring
                // case, e.g. electronicconsentpage; otherwise the message is dropped.
                if (DRABEVOApp.CurrentScreen.html_file.ToLower() == this.GetType().Name.ToLower())
                {
                    bool success = false;

                    // Answers are written into the policy XML only while the saved policy is not
                    // Submitted; the save below runs either way.
                    if (PolicyXMLHelper.GetSavedPolicyStatus(navigationPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData) != "Submitted")
                    {
                        new PolicyXMLHelper().PopulatePolicyXML(data, navigationPage.ScreenQuestions, DRABEVOApp.CurrentScreen, DRABEVOApp.PolicyXML[0]);
                    }

                    try
                    {
                        // The activity indicator is shown only on the second-to-last screen, but
                        // hidden on both the success and failure paths.
                        if (Screen_Navigation_Helper.IsSecondToLastScreen(DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation))
                        {
                            PolicyXMLHelper.ShowActivityIndicator(true, this);
                        }

                        await PolicyXMLHelper.SavedPolicyUpdate(navigationPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData, DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation, DRABEVOApp.PolicyXML[0], DRABEVOApp.SelectedProducts, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage, DRABEVOApp.RestService, DRABEVOApp.LoginService);
                        PolicyXMLHelper.ShowActivityIndicator(false, this);

                        success = true;
                    }
                    catch (Exception exception)
                    {
                        ex = exception;
                        PolicyXMLHelper.ShowActivityIndicator(false, this);
                        // The online check decides between showing the error text and the offline
                        // message, and is recorded for later steps.
                        onlineStatus = await DRABEVOApp.RestService.isOnline();
                        DRABEVOApp.IsOnlineDuringSubmission = onlineStatus;

                        string message = "";
                        string title = "";
                        if (onlineStatus)
                        {
                            message = ex.Message;
                            title = CommonLanguage.SubmitErrorLabel;
                        }
                        else
                        {
                            message = CommonLanguage.OfflineAlertMessage;
                            title = CommonLanguage.OfflineLabel;
                        }

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DisplayAlert(title, message ,  CommonLanguage.OkAlertLabel);
                        });
                    }

                    // Navigation happens even after a failed save, with success false.
                    deviceSpecificNavigation.NavigateToNextScreen(string.Empty, nav, data, navigationPage.SavedPolicyId, success);
                }
            }
        }

        /// <summary>
        /// Alert shown on the main thread when the save in processDVPolicy fails.
        /// </summary>
        private async void ShowDVSubmitError()
        {
            await DisplayAlert("Dental Policy Info", "DV policy failed to submit. Please contact BRIVOLIO support team.", "OK");
        }
    }

    /// <summary>
    /// Figures from GetPopupVals for the UDV18 offer, Ap for the applicant and Sp for the spouse;
    /// spouse amounts stay 0 and the flags false unless the policy is a spouse quote.
    /// </summary>
    public class DVModel{
        public decimal Baseamount { get; set; }
        public decimal AnnualBaseAmt { get; set; }
        public decimal ApSelectedBenefitAmt { get; set; }
        public decimal SpSelectedBenefitAmt { get; set; }
        public decimal ApAnnualBenefitAmt { get; set; }
        public decimal SpAnnualBenefitAmt { get; set; }
        public decimal ApSelectedBenefitFactor { get; set; }

        public decimal SpSelectedBenefitFactor { get; set; }
        public decimal ApPolicyFee { get; set; }
        public decimal ApPolicyTotal { get; set; }
        public decimal SpPolicyTotal { get; set; }
        public bool IsSpouseQuote { get; set;}
        public bool IsSeparator { get; set;}
        public bool IsVisible { get; set; }
        public string Mode { get; set; }
    }
}
