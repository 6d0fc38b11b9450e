/*
 * Takes a fresh quote from its products page through the application screens and checks where each
 * screen's answers end up: on the in-memory policy, in the encrypted saved copy and, once
 * submitted, in PortalApi's state.json. RunTo drives the flow by reading the current page id out
 * of the HTML and sending the matching entry of the caller's overrides or of Answers, until the
 * wanted page shows. Every test starts with Quote, which signs up one agent (or finds it already
 * registered) and logs it in, so every application saved on the device stays readable with that
 * agent's key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MobileAgentPortal.Tests
{
    /// <summary>
    /// The application screens, from a quote's products page (Ann Baker, 40, TX, 3 units of CAN1)
    /// to the policy number, as the configuration orders them (prodcfg.sql).
    /// </summary>
    [Collection("device")]
    public class ApplicationTests
    {
        /// <summary>
        /// A week ahead of today; Birth lies 40 years and 2 months before it, so the insured is 40
        /// on the effective date on whatever day the tests run.
        /// </summary>
        private static readonly DateTime Effective = DateTime.Today.AddDays(7);
        private static readonly string Birth = Effective.AddYears(-40).AddMonths(-2).ToString("yyyy-MM-dd");

        /// <summary>What each screen's page sends when the agent goes on, by the page's id.</summary>
        private static readonly Dictionary<string, string> Answers = new Dictionary<string, string>
        {
            ["personalInfo"] = "{\"FirstName$1\":\"Ann\",\"MiddleName$2\":\"\",\"LastName$3\":\"Baker\",\"BirthDate$4\":\"" + Birth + "\",\"Address$5\":\"1 Main St\",\"City$6\":\"Austin\",\"State$7\":\"TX\",\"ZipCode$8\":\"73301\",\"PaymentForm$80\":\"PAC\"}",
            ["Underwriting"] = "{\"1$IN\":\"N\",\"2$IN\":\"N\"}",
            ["replacementPage"] = "{\"1$4\":\"Old Mutual\",\"2$4\":\"Lower premium\"}",
            ["disclosurePage"] = "{\"1$5\":\"Mail\"}",
            ["authorizationPage"] = "{\"1$7\":\"Y\",\"2$7\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\"}",
            ["OOCPage"] = "{\"3$6\":\"Y\"}",
            ["LANDEZOMembership"] = "{\"MembershipEnroll$76\":\"Y\"}",
            ["AppticalPage"] = "{\"Citizenship$77\":\"US\"}",
            ["AMLPage"] = "{\"Occupation$78\":\"Teacher\"}",
            ["bankPage"] = "{\"AccountNumber$68\":\"123456789\",\"BankRouting$69\":\"011000015\",\"BankName$70\":\"First Bank\"}",
            ["deliveryConsentPage"] = "{\"DeliveryConsent$71\":\"Y\"}",
            ["verificationReminderPage"] = "{\"action\":\"Verified\"}",
            ["Confirmation"] = "{\"action\":\"Confirm\"}",
            ["electronicConsentPage"] = "{\"ElectronicConsent$72\":\"Y\",\"ApplicantSignature$73\":\"Ann Baker\"}",
            ["submissionPage"] = "{\"action\":\"MainMenu\"}",
        };

        private readonly DeviceFixture device;

        public ApplicationTests(DeviceFixture device)
        {
            this.device = device;
        }

        private static string PageId(string html)
        {
            // 21 is the length of data-role="page" id=", so start lands on the first character of
            // the first page div's id, which runs up to the next quote mark.
            int start = html.IndexOf("data-role=\"page\" id=\"") + 21;
            return html.Substring(start, html.IndexOf('"', start) - start);
        }

        private static NavigationContentPage Screen => DeviceSpecificScreenNavigation.GetNavPageFromStack(null);

        /// <summary>
        /// The first application in DRABEVOApp.PolicyXML; the tests read the answers the screens
        /// stored on it.
        /// </summary>
        private static PortalOutputPolicy Policy => DRABEVOApp.PolicyXML[0];

        /// <summary>The saved application as the device keeps it: its status and its decrypted data.</summary>
        private static savedPolicies Saved(out string data)
        {
            // Looks up the saved row by the current screen's SavedPolicyId and decrypts its data
            // with DRABEVOApp.LoginKey, so it needs the key of the agent that saved it.
            savedPolicies saved = DRABEVOApp.DatabaseSavedData.GetSavedPolicy(Screen.SavedPolicyId);
            data = Crypto.Decrypt(saved.data, DRABEVOApp.LoginKey);
            return saved;
        }

        /// <summary>
        /// A new quote on its products page, not yet saved. The agent is the quote tests' one:
        /// Review &amp; Resume reads every saved application on the device with the signed-in
        /// agent's key.
        /// </summary>
        private void Quote(bool spouse)
        {
            // This runs in every test; after the first run, PortalApi refuses the repeat
            // registration, the result is ignored, and the earlier password still logs in.
            device.SignUp("01H3579", "1979-04-02", "tgrant", "Quote8");
            // A first login can stop on AgentPreferences, where sending the state_44 choice
            // reaches the menu; the second LogIn then makes sure the menu is showing before the
            // quote starts.
            if (device.LogIn("tgrant", "Quote8", "data-role=\"page\"").Contains("id=\"AgentPreferences\""))
                device.Send("{\"state_44\":44}", "id=\"menu\"");
            device.LogIn("tgrant", "Quote8", "id=\"menu\"");
            device.Send("{\"action\":\"mnuQuote\"}", "id=\"quoteinfo\"");
            // Without a spouse, the quote info is built here from Effective and Birth, with state
            // TX, gender F and empty spouse fields; with a spouse, QuoteTests.QuoteInfo supplies
            // it.
            device.Send(spouse ? QuoteTests.QuoteInfo(38) : "{\"action\":\"QuoteInfoSave\",\"homeoffice\":\"\",\"agtcode\":\"\",\"recvdate\":\"\",\"effdt\":\"" + Effective.ToString("yyyy-MM-dd")
                + "\",\"stdropdown\":\"TX\",\"fname\":\"Ann\",\"midname\":\"\",\"lname\":\"Baker\",\"birthdate\":\"" + Birth
                + "\",\"radio-choice-b\":\"F\",\"spfname\":\"\",\"spmidname\":\"\",\"splname\":\"\",\"spbirthdate\":\"\"}", "id=\"products\"");
            device.Script(QuoteTests.Products("GetBenefits"), "GetBenefitData_Completed(");
            // Three units; the print test later looks for this same 3 on the products page.
            device.Script(QuoteTests.Units("3"), "ShowQuoteAmount(");
            if (spouse)
                device.Script(QuoteTests.Spouse(true), "ChangeTotals(");
        }

        /// <summary>Applies for a new quote and answers the screens until the one with the page id.</summary>
        private string RunTo(string pageId, Dictionary<string, string> answers = null, bool spouse = false)
        {
            Quote(spouse);
            string page = device.Send(QuoteTests.Products("Apply"), "id=\"personalInfo\"").Html;
            // Loops until the wanted page id shows; a page with no entry in either table makes the
            // Dictionary indexer throw KeyNotFoundException, which fails the test at that
            // unexpected screen.
            while (PageId(page) != pageId)
            {
                string id = PageId(page);
                string answer = answers != null && answers.ContainsKey(id) ? answers[id] : Answers[id];
                page = device.Send(answer, "data-role=\"page\"").Html;
            }
            return page;
        }

        [Fact]
        public void PersonalInfoShowsTheQuotesInsuredAndSavesTheAddressEncrypted()
        {
            // personalInfo is the first page after Apply, so RunTo returns it without answering
            // anything.
            string page = RunTo("personalInfo");
            Assert.Contains("\"question_name\":\"FirstName\"", page);
            Assert.Contains("\"xml_response\":\"Ann\"", page);

            // Sending the personalInfo answer stores the address both on the in-memory policy and
            // in the saved copy, and both are checked below.
            RunToNext(page);

            Assert.Equal("Austin", Policy.AddressInfo.First().City);
            Saved(out string data);
            Assert.Equal("Austin", (string)JObject.Parse(data)["AddressInfo"][0]["City"]);
        }

        [Fact]
        public void AReplacingHealthAnswerOpensTheReplacementScreen()
        {
            string page = RunTo("Underwriting");
            Assert.Contains("diagnosed with, treated for", page);

            // A Y to the second health question leads to the replacement screen; the two answers
            // are kept in order as N, Y.
            string replacement = device.Send("{\"1$IN\":\"N\",\"2$IN\":\"Y\"}", "id=\"replacementPage\"").Html;
            Assert.Contains("Name of the company whose policy is being replaced", replacement);
            RunToNext(replacement);

            Assert.Equal("Old Mutual", Policy.Policies[0].PortalOutputPolicyReplacementForm.ReplacementCompany);
            Assert.Equal(new[] { "N", "Y" }, Policy.Policies[0].PolicyHealthQuestionsForInsured.Select(q => q.Response));
        }

        [Fact]
        public void DisclosureAuthorizationAndOutlineAnswersGoOntoThePolicy()
        {
            // Answers the disclosure page, then waits for the authorization page, whose text names
            // the signed-in agent; answering that page leads to the outline page with the annual
            // premium.
            RunToNext(RunTo("disclosurePage"));
            Assert.Contains(DRABEVOApp.AgentInfo.DisplayName, PageHtml("authorizationPage"));
            string outline = RunToNext(PageHtml("authorizationPage"));
            Assert.Contains("annual premium: <b>$69.00", outline);
            RunToNext(outline);

            PortalOutputPoliciesPolicy policy = Policy.Policies[0];
            Assert.Equal("Mail", policy.PortalOutputPolicyDisclosure.DeliveryMethod);
            Assert.Equal("Y", policy.PortalOutputPolicyAuthorization.NoticeRights);
        }

        [Fact]
        public void MembershipCitizenshipAndOccupationAreSaved()
        {
            // Reaching bankPage means the membership, citizenship and AML screens were all
            // answered from Answers.
            RunTo("bankPage");

            Assert.Equal("US", Policy.NameInfo[0].Citizenship);
            Assert.Equal("Teacher", Policy.NameInfo[0].Occupation);
        }

        [Fact]
        public void TheBankAccountOfABankDraftIsValidatedOnTheFirstPass()
        {
            // With the payment form PAC from personalInfo, the bank page shows no card fields.
            Assert.DoesNotContain("CCType", RunTo("bankPage"));
            Assert.Equal("PAC", Policy.PaymentInfo.PaymentForm);

            // PortalApi weighs the routing digits 3, 7, 1: for 011000016 that gives 3 x 0 + 7 x
            // (1+0+1) + (1+0+6) = 21, not a multiple of 10, so it answers Account Invalid, the app
            // shows a dialog, and the number stays off the policy.
            device.Send("{\"AccountNumber$68\":\"123456789\",\"BankRouting$69\":\"011000016\",\"BankName$70\":\"First Bank\"}");
            Assert.Contains("The banking information entered is invalid", device.Dialog());
            Assert.NotEqual("011000016", Policy.PaymentInfo.ABANumber);

            // For 011000015 the same sum is 14 + 6 = 20, which passes, so the flow goes on to
            // delivery consent and the routing number is stored.
            device.Send(Answers["bankPage"], "id=\"deliveryConsentPage\"");
            Assert.Equal("011000015", Policy.PaymentInfo.ABANumber);
        }

        [Fact]
        public void ACardPaymentAsksTheCardAndNoBankAccount()
        {
            // Only personalInfo is overridden, switching the payment form from PAC to CRD; the
            // other screens use the usual answers.
            string bank = RunTo("bankPage", new Dictionary<string, string> { ["personalInfo"] = Answers["personalInfo"].Replace("PAC", "CRD") });

            Assert.DoesNotContain("BankRouting", bank);
            Assert.Contains("CCExpiryDate", bank);
            device.Send("{\"CCType$81\":\"MC\",\"CCExpiryDate$82\":\"09/29\"}", "id=\"deliveryConsentPage\"");
            Saved(out string data);
            // The card's expiry date ends up in the encrypted saved data.
            Assert.Equal("09/29", (string)JObject.Parse(data)["PaymentInfo"]["CCExpiryDate"]);
        }

        [Fact]
        public void TheVerificationReminderOpensTheHowToAndIsMarkedDone()
        {
            RunTo("verificationReminderPage");
            device.Printed(string.Empty);

            // The how-to document's address appears in the printed output on an OPEN line.
            device.Send("showpdf");
            Assert.Contains("OPEN https://eapp.insurer.example/Doc/Verification", device.Printed("Verification"));
            Assert.Contains("Total Premium", device.Send(Answers["verificationReminderPage"], "id=\"Confirmation\"").Html);
            Assert.Equal("0", Policy.IsVerified);
        }

        [Fact]
        public void WithASpouseTheConfirmationNamesBothApplicantsTheirBenefitsAndTheTotal()
        {
            string page = RunTo("Confirmation", spouse: true);

            Assert.Contains("Applicant 2:<b>Bob", page);
            Assert.Contains("Applicant 2/Spouse", page);
            Assert.Contains("Total Premium</b></b></td><td style='text-align:right'>$11.82", page);
        }

        [Fact]
        public void LeavingTheElectronicConsentSubmitsTheApplicationForAPolicyNumber()
        {
            // Answering electronic consent submits the application; the number PortalApi issued
            // must match the one saved on the device, the one shown on the page and an entry in
            // state.json in the PORTALAPI_DATA folder.
            string page = RunTo("submissionPage");

            string number = DRABEVOApp.DatabaseSavedData.GetSavedPolicyNumbers(Screen.SavedPolicyId).Single().policy_number;
            Assert.Contains("Your Policy Number(s): " + number, page);
            Assert.Equal("Submitted", Saved(out string data).Status);
            Assert.Equal("Ann Baker", Policy.PolicyControl.ApplicantSignature);
            Assert.Contains(number, File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("PORTALAPI_DATA"), "state.json")));

            device.Send(Answers["submissionPage"], "id=\"menu\"");
        }

        [Fact]
        public void OfflineTheApplicationIsKeptCompleteAndThePageSaysSo()
        {
            RunTo("electronicConsentPage");
            // With PortalApi stopped the submission cannot go out, so the application is saved as
            // Complete rather than Submitted; the finally block restarts the server for the tests
            // that follow.
            device.StopApi();
            try
            {
                string page = device.Send(Answers["electronicConsentPage"], "id=\"submissionPage\"").Html;

                Assert.Contains("You appear to be offline right now. However your application was saved.", page);
                Assert.Equal("Complete", Saved(out string data).Status);
                Assert.Contains("offline", device.Dialog());
            }
            finally
            {
                device.StartApi();
            }
        }

        [Fact]
        public void ReviewAndResumeSubmitsAKeptApplicationAndShowsItsPdf()
        {
            RunTo("electronicConsentPage");
            // Read before the consent is answered, while the current screen still carries the
            // saved application's id.
            long savedPolicyId = Screen.SavedPolicyId;
            device.StopApi();
            device.Send(Answers["electronicConsentPage"], "id=\"submissionPage\"");
            device.Dialog();
            device.StartApi();

            // A fresh login; PortalApi hands the agent the same session key at every login, so the
            // application encrypted before can still be decrypted when it is submitted from Review
            // & Resume.
            device.LogIn("tgrant", "Quote8", "id=\"menu\"");
            Assert.Contains("SubmitSavedPolicy(" + savedPolicyId + ")", device.Send("{\"action\":\"mnuReview\"}", "id=\"quotelist\"").Html);
            string list = device.Send("{\"action\":\"SubmitPolicy\",\"SavedPolicyId\":" + savedPolicyId + "}", "id=\"quotelist\"").Html;

            string number = DRABEVOApp.DatabaseSavedData.GetSavedPolicyNumbers(savedPolicyId).Single().policy_number;
            Assert.Contains("ViewPDF('" + number + "')", list);
            device.Printed(string.Empty);
            // ViewPDF takes the policy number in its SavedPolicyId field; PortalApi writes the PDF
            // under wwwroot/pdf, beginning with %PDF, and returns its URL, which is printed after
            // OPEN.
            device.Send("{\"action\":\"ViewPDF\",\"SavedPolicyId\":\"" + number + "\"}");
            string pdf = device.Printed(".pdf").Split("OPEN ")[1].Trim();
            using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
            {
                Assert.StartsWith("%PDF", client.GetStringAsync(pdf).Result);
            }
        }

        [Fact]
        public void AQuoteIsDeletedFromReviewAndResume()
        {
            // Apply alone already saves the application, linked to its quote by quote_id.
            RunTo("personalInfo");
            long savedPolicyId = Screen.SavedPolicyId;
            long quoteId = DRABEVOApp.DatabaseSavedData.GetSavedPolicy(savedPolicyId).quote_id;
            device.LogIn("tgrant", "Quote8", "id=\"menu\"");
            Assert.Contains("DeleteQuote(" + quoteId + ")", device.Send("{\"action\":\"mnuReview\"}", "id=\"quotelist\"").Html);

            // Deleting the quote also removes the saved application, as the next assert checks.
            Assert.DoesNotContain("DeleteQuote(" + quoteId + ")", device.Send("{\"action\":\"DeleteQuote\",\"ID\":" + quoteId + "}", "id=\"quotelist\"").Html);
            Assert.Null(DRABEVOApp.DatabaseSavedData.GetSavedPolicy(savedPolicyId));
        }

        [Fact]
        public void AQuoteIsSavedWhenPrintedEmailedAsAPdfAndLeftForTheProductsPage()
        {
            Quote(false);
            string quote = device.Send(QuoteTests.Products("PrintQuote"), "id=\"PDFPrintPage\"").Html;
            Assert.Contains("Prepared For:<b>Ann", quote);
            Assert.Contains("Prepared By:<b>" + DRABEVOApp.AgentInfo.DisplayName + "</b>", quote);
            device.Printed(string.Empty);

            // Email builds a PDF attachment; the printed MAIL line gives its path between
            // "attachments: " and " (", and the next lines cut it out of that text.
            device.Send("{\"action\":\"Email\",\"clientName\":\"Prepared For:Ann Baker\",\"markup\":\"<p>Prepared For: Ann Baker</p><p>Total Premium $6.04</p>\"}");
            string mail = device.Printed("MAIL");
            Assert.Contains(DRABEVOApp.AgentInfo.DisplayName + " - Requested Quote", mail);
            string attachment = mail.Split("attachments: ")[1].Split(" (")[0];
            Assert.StartsWith("%PDF", File.ReadAllText(attachment));

            device.Send("{\"action\":\"Print\",\"markup\":\"<p>Total Premium $6.04</p>\"}");
            Assert.Contains("PRINT", device.Printed("PRINT"));
            // Going back to the products page still shows 3 units of CAN1, so the quote was saved
            // along the way.
            Assert.Contains("\"fldCAN1\":\"3\"", QuoteTests.Compact(device.Send("{\"action\":\"ProductsPage\"}", "id=\"products\"").Html));
        }

        private string PageHtml(string pageId)
        {
            // Waits for a page with that id without sending anything.
            return device.WaitForPage("id=\"" + pageId + "\"").Html;
        }

        private string RunToNext(string page)
        {
            // Uses only the default Answers, with no overrides.
            return device.Send(Answers[PageId(page)], "data-role=\"page\"").Html;
        }
    }
}
