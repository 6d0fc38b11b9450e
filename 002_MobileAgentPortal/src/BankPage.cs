/*
 * Builds and handles the bank payment screen of a policy application, which is shown as HTML in a
 * web view. GetScreenHtml loads the screen's questions and sets their visibility and required
 * flags against the first policy in DRABEVOApp.PolicyXML. It then removes the payment question
 * that does not match the payment form and injects the questions and states into the HTML
 * template. SetPageCallback registers the page with DRABEVOApp.PageCallback and keeps the returned
 * widget handle. When the page posts its data, processCallback may validate the bank account
 * online, then writes the answers into the policy, saves it, and either opens a popup in the web
 * view or moves on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using System.Collections.Generic;
using Xamarin.Forms.Internals;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace MobileAgentPortal
{
    public class BankPage : NavigationContentPage
    {
        /// <summary>
        /// Long payment-mode names as held in PolicyControl.ModePremium, each paired with the
        /// one-letter code that GetPaymentModeForBank returns for it.
        /// </summary>
        public const string PAYMENT_MODE_MONTHLY_LONG = "Monthly";
        public const string PAYMENT_MODE_MONTHLY_SHORT = "M";
        public const string PAYMENT_MODE_QUARTERLY_LONG = "Quarterly";
        public const string PAYMENT_MODE_QUARTERLY_SHORT = "Q";
        public const string PAYMENT_MODE_SEMI_ANNUAL_LONG = "Semi-Annual";
        public const string PAYMENT_MODE_SEMI_ANNUAL_SHORT = "S";
        public const string PAYMENT_MODE_ANNUAL_LONG = "Annual";
        public const string PAYMENT_MODE_ANNUAL_SHORT = "A";
        /// <summary>
        /// Widget handle returned by PageCallback.SetPageCallback; processCallback passes it to
        /// addJSScript to run script in the page that is already showing.
        /// </summary>
        private Object _webView;

        public BankPage()
        {
        }

        public BankPage(string html)
        {
            SetPageCallback(html);
        }

        public override string GetScreenHtml(String data, Screen_Navigation screen)
        {
            System.Collections.Generic.List<PageQuestions> questions;
            // Queued on the main thread rather than awaited, so the online flag may still hold its
            // earlier value while the rest of this method runs; SetPageCallback and
            // processCallback read the stored flag later.
            Device.BeginInvokeOnMainThread(async () =>
            {
                DRABEVOApp.IsOnlineDuringSubmission = await DRABEVOApp.RestService.isOnline();
            });

            var screenQuestions = "";
            var state = JsonConvert.SerializeObject(DRABEVOApp.Database.GetStates().ToArray(), Formatting.None);
            questions = DRABEVOApp.Database.GetApplQuestions(screen.category_id, screen.id).ToList();

            int count = 0;
            // Starts true; once the signature visibility logic returns false, later questions keep
            // their stored isVisible and required values instead of being recomputed.
            bool Line_Visible = true;

            foreach (var item in questions)
            {
                int categorynooutside = item.category_id ?? -1;
                if (Line_Visible == true)
                {
                    item.isVisible = Validator.ComputeCondition(item.screen_section_condition_display, true, DRABEVOApp.PolicyXML[0], categorynooutside);
                    item.question_is_required = Validator.ComputeCondition(item.screen_section_condition_display, item.question_is_required, DRABEVOApp.PolicyXML[0], categorynooutside);
                }

                // Only calendar controls with an argument list, such as "calendar(...)", are
                // rewritten, using the policy's issued date.
                if (item.control_type.StartsWith("calendar") && item.control_type.Contains($"("))
                {
                    item.control_type = Validator
                    .GetClientSideTransformationForDate(item.control_type, DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate, false);
                }
                // Receives the question list and this question's index, and decides whether
                // conditions are computed for the questions that follow.
                Line_Visible = PolicyXMLHelper.PerformSignatureVisibilityLogic(screen, questions.ToList<IQuestions>(), count, Line_Visible, item, DRABEVOApp.PolicyXML[0]);
                count++;
                // Signature controls are always hidden and optional for policies from the UWP
                // source, whatever the conditions above decided.
                if (item.xml_control_type == "signature" && DRABEVOApp.PolicyXML[0].PolicySource == "UWP")
                {
                    item.isVisible = false;
                    item.question_is_required = false;

                }
            }
            // The two removals exclude each other: a "CRD" payment form drops the pre-authorized
            // plan question, and any other form drops the credit card authorization. With no
            // PaymentInfo, both questions stay.
            if ((DRABEVOApp.PolicyXML[0].PaymentInfo != null) && DRABEVOApp.PolicyXML[0].PaymentInfo.PaymentForm == "CRD")
            {
                questions.RemoveAll(b => b.description == "Pre-Authorized Premium Payment Plan");
            }
            if ((DRABEVOApp.PolicyXML[0].PaymentInfo != null) && DRABEVOApp.PolicyXML[0].PaymentInfo.PaymentForm != "CRD")
            {
                questions.RemoveAll(b => b.description == "Credit Card Payment Authorization");
            }
            // Fills the questions' responses from the policy after the filtering, so removed
            // questions get none.
            PolicyXMLHelper.PopulateResponse(questions.ToList<IQuestions>(),
              screen, DRABEVOApp.PolicyXML[0]);

            var affirmbutton = "";
            var visaVerified = "";
            if (DRABEVOApp.PolicyXML[0].PolicySource != "UWP")
            {
                // Each matching question is shown or hidden by whether the applicant has already
                // signed; the script strings are overwritten on each pass, so only the last
                // match's values reach the HTML.
                var vv = questions.ToList().Where(o => o.mapping_field != null && o.mapping_field.Contains($"SignatureTextBox")).ToList();
                foreach (var item in vv)
                {
                    if (DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignature != "")
                    {
                        item.isVisible = false;
                        item.question_is_required = false;
                        affirmbutton = $" $('#vvdiv').hide();";
                    }
                    else
                    {
                        item.isVisible = true;
                        item.question_is_required = true;
                        affirmbutton = $" $('#vvdiv').show();";
                        // Requires a question mapped to "PayerSignature"; First() throws when
                        // there is none. The script argument is this question's name, an
                        // underscore and that question's id.
                        visaVerified = $"VVShowHide('" + item.question_name + "_" + questions.ToList().Where(o => o.mapping_field == "PayerSignature").First().id + "');";
                    }
                }
            }
            // HTML escaping keeps the JSON from closing the script block when it is pasted into
            // the page.
            screenQuestions = JsonConvert.SerializeObject(questions, Formatting.None, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
            //take the current screen and get the html file string data
            var html = new Config().GetHtml(screen.html_file);
            // Each placeholder in the template is replaced by literal text; a placeholder missing
            // from the template is left out without an error.
            html = html.Replace("GetBankPgData()", screenQuestions);
            html = html.Replace("GetStateData()", state);
            html = html.Replace("// vvscript //", affirmbutton);
            html = html.Replace("// vvscript2 //", visaVerified);
            if (DRABEVOApp.ApplicationName == "BRIVOLIO")
            {
                // For BRIVOLIO the non-STP next button is hidden through an inline style, and a
                // fixed company name in the page text is replaced by another.
                html = html.Replace("btnNextNonSTP\"", "btnNextNonSTP\"  style=\"display:none\"  ");
                html = html.Replace("Harborview Mutual Assurance Corp", "Summit Standard Assurance Group");
            }

            // Kept on the page so processCallback can read the posted answers against the same
            // filtered question list through topPage.ScreenQuestions.
            ScreenQuestions = questions.ToList<IQuestions>();

            return html;
        }


        public override async void SetPageCallback(String html)
        {
            // Turns on the client-side bank check in the template only when the app was online and
            // the payment is not by card.
            if (DRABEVOApp.IsOnlineDuringSubmission == true && DRABEVOApp.PolicyXML[0].PaymentInfo != null && DRABEVOApp.PolicyXML[0].PaymentInfo.PaymentForm != "CRD")
            {
                html = html.Replace($"ValidateBankInfo = false", $"ValidateBankInfo = true");
            }

            Object htmlWidgetRef = DRABEVOApp.PageCallback.SetPageCallback(html, this, $"bankPage");

            _webView = htmlWidgetRef;

        }

        public async void processCallback(String data)
        {
            var navigation = Navigation;

            NavigationContentPage topPage = DeviceSpecificScreenNavigation.GetNavPageFromStack(navigation);

            DRABEVOApp.CurrentScreen = topPage.ContentScreenNavigation;

            // Only acts when the top page in the stack is the bank screen; other screens ignore
            // the callback.
            if (DRABEVOApp.CurrentScreen.html_file.ToLower() == "bankpage")
            {
                if (DRABEVOApp.ApplicationName == "BRIVOLIO" && (DRABEVOApp.PolicyXML[0].PaymentInfo == null))
                {
                    // Gives BRIVOLIO policies a payment record so the later writes to PaymentInfo
                    // have an object to set.
                    DRABEVOApp.PolicyXML[0].PaymentInfo = new PortalOutputPaymentInfoPayment();
                }
                var bankRouting = JObject.Parse(data)["BankRouting$69"]?.ToString();

                // The online check runs only when a routing number was posted, the app was online
                // and the payment form is not "CRD".
                if (bankRouting != null && DRABEVOApp.IsOnlineDuringSubmission == true && DRABEVOApp.PolicyXML[0].PaymentInfo != null && DRABEVOApp.PolicyXML[0].PaymentInfo.PaymentForm != "CRD")
                {

                    var BankAccount = JObject.Parse(data)["AccountNumber$68"]?.ToString();
                    string correlationid = "App: Mobile E-App, Agentcode: " + DRABEVOApp.PolicyXML[0].PolicyControl.ServicingAgent + ", Insured: " +
                        DRABEVOApp.PolicyXML[0].NameInfo[0].FirstName + " " + DRABEVOApp.PolicyXML[0].NameInfo[0].LastName;
                    string t = await DRABEVOApp.RestService.ValidateBankAccount(BankAccount, bankRouting, Environment.GetEnvironmentVariable("BANK_API_URL") ?? "https://bankapi.insurer.example", correlationid);
                    // Only the exact text "Account Invalid" stops the flow; any other result goes
                    // on to saving and navigation.
                    if (t == "Account Invalid")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert("Validation Failed", "The banking information entered is invalid. Please verify the information and try again. ", "OK");

                        });

                        // Returning here skips the save and the navigation, so the user stays on
                        // the bank page to correct the entry.
                        return;
                    }
                }

                // A policy already marked "Submitted" is not changed by the posted answers, but it
                // is still saved below.
                if (PolicyXMLHelper.GetSavedPolicyStatus(topPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData) != "Submitted")
                {
                    new PolicyXMLHelper()
                    .PopulatePolicyXML(data, topPage.ScreenQuestions,
                    DRABEVOApp.CurrentScreen, DRABEVOApp.PolicyXML[0]);
                    DRABEVOApp.PolicyXML[0].PaymentInfo.PaymentMode = BankPageHelper.GetPaymentModeForBank(DRABEVOApp.PolicyXML[0]);
                }

                await PolicyXMLHelper.SavedPolicyUpdate(topPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData, DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation, DRABEVOApp.PolicyXML[0], DRABEVOApp.SelectedProducts, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage, DRABEVOApp.RestService, DRABEVOApp.LoginService);
                var js = string.Format($"$('#popupCC').popup('open')");
                // A payment mode of "C" keeps the user on this page and opens the card popup
                // through the stored web view handle; any other mode goes to the next screen.
                if (DRABEVOApp.PolicyXML[0].PaymentInfo?.PaymentMode == "C")
                {
                    DRABEVOApp.PageCallback.addJSScript(_webView, js);
                }
                else
                {
                    new DeviceSpecificScreenNavigation().NavigateToNextScreen(String.Empty, navigation, data, topPage.SavedPolicyId);
                }
            }
        }

        /// <summary>
        /// Maps the policy's ModePremium through an exact, case-sensitive match: "Quarterly" gives
        /// "Q", and an unlisted value such as "quarterly" gives an empty string.
        /// </summary>
        private string GetPaymentModeForBank()
        {
            switch (DRABEVOApp.PolicyXML[0].PolicyControl.ModePremium)
            {
                case PAYMENT_MODE_MONTHLY_LONG: return PAYMENT_MODE_MONTHLY_SHORT;
                case PAYMENT_MODE_QUARTERLY_LONG: return PAYMENT_MODE_QUARTERLY_SHORT;
                case PAYMENT_MODE_SEMI_ANNUAL_LONG: return PAYMENT_MODE_SEMI_ANNUAL_SHORT;
                case PAYMENT_MODE_ANNUAL_LONG: return PAYMENT_MODE_ANNUAL_SHORT;
            }
            return String.Empty;
        }

        async private Task DisplayValidationfailed()
        {
            await DisplayAlert("Validation Failed", "The banking information entered is invalid. Please verify the information and try again. ", "OK");
        }



    }
}
