/*
 * Drives the quote pages through the shared device fixture by sending the JSON that each page's
 * script would send. It then checks the returned HTML, the scripts the app runs on the page, its
 * dialogs and the policy state held in DRABEVOApp. Most tests begin with NewQuote, which signs up
 * and logs in the same agent, opens a quote, enters quote info and asks for the CAN1 benefits, so
 * each test builds its own quote. Expected premiums follow the rate formula: Ann at 40 has SEQ 41,
 * which is 23.00 a unit a year, so 3 units cost 69.00.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace MobileAgentPortal.Tests
{
    /// <summary>
    /// The quote jobs from the main menu's new quote: quote info, products priced from the rate
    /// tables (CAN1 in TX: 12.00 + 0.50 * (SEQ - 19) a unit a year, SEQ = age + 1), saved and resumed.
    /// </summary>
    [Collection("device")]
    public class QuoteTests
    {
        /// <summary>
        /// Seven days ahead keeps the effective date inside both date limits checked by the
        /// validation test, and every birth date is set relative to it.
        /// </summary>
        private static readonly DateTime Effective = DateTime.Today.AddDays(7);

        private readonly DeviceFixture device;

        public QuoteTests(DeviceFixture device)
        {
            this.device = device;
        }

        private static string Date(DateTime date)
        {
            // The JSON is built with this same form and the validation test swaps dates by
            // Replace, so a swapped date must match this exact text.
            return date.ToString("yyyy-MM-dd");
        }

        /// <summary>The birth date of someone who is the age given (and two months) at the effective date.</summary>
        private static string Born(int age)
        {
            // Taking off two more months puts the person just past a birthday, so the whole-year
            // age at the effective date is exactly the age given and SEQ is age + 1.
            return Date(Effective.AddYears(-age).AddMonths(-2));
        }

        /// <summary>What the quote info page sends: Ann Baker, 40, and her spouse at the age given.</summary>
        internal static string QuoteInfo(int spouseAge)
        {
            // Tests drop or change fields by Replace on this exact text, so its keys and their
            // order must stay as they are.
            return "{\"action\":\"QuoteInfoSave\",\"homeoffice\":\"\",\"agtcode\":\"\",\"recvdate\":\"\",\"effdt\":\"" + Date(Effective)
                + "\",\"stdropdown\":\"TX\",\"fname\":\"Ann\",\"midname\":\"\",\"lname\":\"Baker\",\"birthdate\":\"" + Born(40)
                + "\",\"radio-choice-b\":\"F\",\"spfname\":\"Bob\",\"spmidname\":\"\",\"splname\":\"Baker\",\"spbirthdate\":\"" + Born(spouseAge)
                + "\",\"spgender-b\":\"M\"}";
        }

        /// <summary>What the products page sends for CAN1: its form's fields and the action's keys.</summary>
        internal static string Products(string action, string mode = "Monthly", string units = "3", string more = "")
        {
            // The extra text is spliced in just before the closing brace, so it must begin with a
            // comma.
            return "{\"action\":\"" + action + "\",\"Modal Select\":\"" + mode + "\",\"select-cat-10\":\"CAN1\",\"fldCAN1\":\"" + units
                + "\",\"product_code\":\"CAN1\",\"productID\":101,\"catName\":\"Cancer\",\"contId\":\"_10\",\"ID\":1" + more + "}";
        }

        internal static string Units(string units, string mode = "Monthly")
        {
            // The units are sent both as the form field fldCAN1 and as the action's value, and
            // amtlbl names the label that Shown's pattern looks for.
            return Products("GetBenefitAmount", mode, units, ",\"id\":\"CAN1\",\"value\":\"" + units
                + "\",\"amtlbl\":\"#lblfldamtCAN1\",\"element\":\"fldCAN1\",\"attach_to\":\"IN\",\"desc\":\"Cancer Plan\"");
        }

        internal static string Spouse(bool on)
        {
            // An unticked box is sent by leaving out the fldSpouse_CAN1 key, not by sending it
            // empty.
            return Products("CopyRiders", more: ",\"id\":\"Spouse\"" + (on ? ",\"fldSpouse_CAN1\":\"on\"" : ""));
        }

        /// <summary>
        /// Reads the CAN1 policy of the first policy set straight from the app's shared state.
        /// Single throws if CAN1 is absent or appears twice, so the test that clears every product
        /// checks Policies directly instead.
        /// </summary>
        private static PortalOutputPoliciesPolicy Policy => DRABEVOApp.PolicyXML[0].Policies.Single(p => p.ProductCode == "CAN1");

        /// <summary>The amounts that the script shows, in order: ShowQuoteAmount's or ShowQuoteAmountOnModeChange's.</summary>
        private static decimal[] Shown(string script)
        {
            // Only one of the two groups matches each time, and the unmatched group's Value is
            // empty. Joining them therefore yields the one number found, for either script form.
            return Regex.Matches(script, "ShowQuoteAmount\\('#lblfldamtCAN1',([0-9.]+)|\"amt\",\"Value\":\"([0-9.]+)")
                .Select(m => decimal.Parse(m.Groups[1].Value + m.Groups[2].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>The page with its JSON's "key": value pairs written without the space the app may put in.</summary>
        internal static string Compact(string html)
        {
            // For example "fldCAN1": "3" becomes "fldCAN1":"3", so the Contains and Regex checks
            // need not allow for spacing.
            return Regex.Replace(html, "\":\\s+", "\":");
        }

        private void LogInToMenu()
        {
            // SignUp waits only for some page holding an id attribute, so a repeat sign-up of this
            // agent in a later test does not stop here.
            device.SignUp("01H3579", "1979-04-02", "tgrant", "Quote8");
            // The first login may land on agent preferences instead of the menu. Choosing state
            // 44, which is TX's id in the quote info page's state list, finishes them.
            if (device.LogIn("tgrant", "Quote8", "data-role=\"page\"").Contains("id=\"AgentPreferences\""))
                device.Send("{\"state_44\":44}", "id=\"menu\"");
            // Logging in again makes the menu the starting page whether or not preferences were
            // shown.
            device.LogIn("tgrant", "Quote8", "id=\"menu\"");
        }

        /// <summary>A new quote from the main menu, with CAN1 chosen on its products page; returns the quote's id.</summary>
        private long NewQuote(int spouseAge = 38)
        {
            LogInToMenu();
            device.Send("{\"action\":\"mnuQuote\"}", "id=\"quoteinfo\"");
            string products = Compact(device.Send(QuoteInfo(spouseAge), "id=\"products\"").Html);
            // The benefits are requested as the products page does for CAN1, before any units are
            // sent.
            device.Script(Products("GetBenefits"), "GetBenefitData_Completed(");
            // The lazy match takes the first id inside the savedQuote literal, which only matches
            // after Compact has removed the spaces after colons.
            return long.Parse(Regex.Match(products, "var savedQuote = \\[\\{[^;]*?\"id\":([0-9]+)").Groups[1].Value);
        }

        [Fact]
        public void ANewQuoteOffersTheProductsOfTheInsuredsStateAndAge()
        {
            LogInToMenu();
            // 44 is TX's id, the same number sent as state_44 at login.
            Assert.Contains("{\"id\":44,\"state_cd\":\"TX\"", device.Send("{\"action\":\"mnuQuote\"}", "id=\"quoteinfo\"").Html);
            // Without a gender the app stays on quote info and shows a dialog, so the Send that
            // waits for no page is used. Dialog presses the dialog's button to clear it before the
            // valid resend.
            device.Send(QuoteInfo(38).Replace("\"radio-choice-b\":\"F\",", ""));
            Assert.Contains("Select Gender", device.Dialog());

            string products = device.Send(QuoteInfo(38), "id=\"products\"").Html;

            Assert.Contains("\"product_code\":\"CAN1\"", products);
            Assert.Contains("Applicant: Ann Baker, age 40, F, State: TX", products);
            Assert.Contains("Spouse: Bob Baker, age 38, M", products);
            string benefits = device.Script(Products("GetBenefits"), "GetBenefitData_Completed(");
            Assert.Contains("\"id\":\"CAN1\",\"modalized\":\"Y\"", benefits);
            Assert.Contains("\"id\":\"Spouse\"", benefits);
        }

        [Fact]
        public void UnitsArePricedFromTheRateTableAndRepricedOnAModeChange()
        {
            NewQuote();

            // 3 units at 23.00 make 69.00 a year, and the benefit stores that annual figure. The
            // monthly amount shown is 69.00 × 0.0875 = 6.0375, unrounded.
            Assert.Equal(6.0375m, Shown(device.Script(Units("3"), "ShowQuoteAmount(")).Last());
            Assert.Equal(69.00m, Policy.BenefitInfoForInsured.Single().AnnualPremium);

            // Annual shows the stored 69.00 itself. Quarterly is 69.00 × 0.26 = 17.94 and
            // semi-annual is 69.00 × 0.51 = 35.19.
            Assert.Equal(new[] { 69.00m }, Shown(device.Script(Products("UpdateMode", "Annual"), "ShowQuoteAmountOnModeChange(")));
            Assert.Equal(new[] { 17.94m }, Shown(device.Script(Products("UpdateMode", "Quarterly"), "ShowQuoteAmountOnModeChange(")));
            Assert.Equal(new[] { 35.19m }, Shown(device.Script(Products("UpdateMode", "Semi-Annual"), "ShowQuoteAmountOnModeChange(")));
            // The benefit keeps its mode premiums rounded to cents.
            Assert.Equal(new[] { 6.04m }, Shown(device.Script(Products("UpdateMode", "Monthly"), "ShowQuoteAmountOnModeChange(")));
        }

        [Fact]
        public void TheSpouseIsAddedAtTheSpousesAgeAndRemoved()
        {
            NewQuote();
            device.Script(Units("3"), "ShowQuoteAmount(");

            // The only amount this script shows is 11.815, which is the applicant's rounded 6.04
            // plus the spouse's unrounded 5.775. Its text rounds these to 5.78 and 11.82.
            string added = device.Script(Spouse(true), "ChangeTotals(");

            // 38: SEQ 39, 22.00 a unit a year, 3 units: 66.00, monthly 5.775.
            Assert.Equal(new[] { 6.04m + 5.775m }, Shown(added));
            Assert.Matches("Applicant 1:\\D*6\\.04 \\+ Applicant 2:\\D*5\\.78 = \\D*11\\.82", added);
            Assert.Equal("True", Policy.Spouse);
            Assert.Equal(66.00m, Policy.BenefitInfoForSpouse.Single().AnnualPremium);

            // Unticking brings the amount back to the applicant's 6.04 and sets the spouse benefit
            // list to null rather than emptying it.
            Assert.Equal(new[] { 6.04m }, Shown(device.Script(Spouse(false), "ChangeTotals(")));
            Assert.Equal("False", Policy.Spouse);
            Assert.Null(Policy.BenefitInfoForSpouse);
        }

        [Fact]
        public void ASpouseOutsideTheProductsAgesIsRefusedAndTheBoxUnticked()
        {
            // At 70 the spouse is above the product's 18-64 range, while the applicant at 40 is
            // inside it.
            NewQuote(70);
            device.Script(Units("3"), "ShowQuoteAmount(");

            // The app answers with a script that unticks the spouse box, found here by its field
            // id. The dialog is read afterwards, because Script returns as soon as that script has
            // run.
            string untick = device.Script(Spouse(true), "fldSpouse_CAN1");

            Assert.Contains("Product available for ages 18-64", device.Dialog());
            Assert.StartsWith("$(\"input[id='fldSpouse_CAN1']\")", untick);
            Assert.NotEqual("True", Policy.Spouse);
        }

        [Fact]
        public void ABenefitIsRemovedAndACategoryCleared()
        {
            NewQuote();
            device.Script(Units("3"), "ShowQuoteAmount(");

            // Zero units remove the insured benefit entirely, and the shown amount becomes 0.
            Assert.Equal(0m, Shown(device.Script(Units("0"), "ShowQuoteAmount(")).Last());
            Assert.Empty(Policy.BenefitInfoForInsured);

            device.Script(Units("2"), "ShowQuoteAmount(");
            // The category's select is sent as none both in the form field and in the action's
            // value. The plain Send is used because no new page is awaited.
            device.Send(Products("ClearBenefitsByCategory", more: ",\"cat_name\":\"select-cat-10\",\"value\":\"none\"").Replace("\"select-cat-10\":\"CAN1\"", "\"select-cat-10\":\"none\""));

            Assert.Empty(DRABEVOApp.SelectedProducts);
            Assert.Empty(DRABEVOApp.PolicyXML[0].Policies);
        }

        [Fact]
        public void ASavedQuoteIsResumedAfterSigningOffAndOnWithItsChoicesAndPremium()
        {
            long id = NewQuote();
            device.Script(Units("3"), "ShowQuoteAmount(");
            device.Script(Spouse(true), "ChangeTotals(");
            // The spouse tick is sent with the save so that it is kept among the saved fields. No
            // page change is awaited.
            device.Send(Products("SaveQuote", more: ",\"fldSpouse_CAN1\":\"on\""));

            // LogIn goes through Restart, so the resumed quote must come from the saved data and
            // not from the page that was open.
            device.LogIn("tgrant", "Quote8", "id=\"menu\"");
            string list = device.Send("{\"action\":\"mnuReview\"}", "id=\"quotelist\"").Html;
            Assert.Contains("OpenProductPage(" + id + ")>Resume", list);
            string products = Compact(device.Send("{\"action\":\"EditQuote\",\"ID\":" + id + "}", "id=\"products\"").Html);

            Assert.Contains("\"fldCAN1\":\"3\"", products);
            Assert.Contains("\"fldSpouse_CAN1\":\"on\"", products);
            Assert.Contains("var savedFields = [[{", products);
            // After resuming, the stored premiums are the rounded monthly amounts, 6.04 and 5.78.
            // A fresh units request still shows the unrounded 6.0375.
            Assert.Equal(6.04m, Policy.BenefitInfoForInsured.Single().Premium);
            Assert.Equal(5.78m, Policy.BenefitInfoForSpouse.Single().Premium);
            Assert.Equal(6.0375m, Shown(device.Script(Units("3"), "ShowQuoteAmount(")).Last());
        }

        [Fact]
        public void QuoteInfoAndProductsOpenFromTheSideMenuWhileAQuoteIsOpen()
        {
            long id = NewQuote();
            device.Script(Units("3"), "ShowQuoteAmount(");
            device.Send(Products("SaveQuote"));

            // Menu waits until the entry appears in the side menu and only then taps it.
            string info = device.Menu("Quote Info", "id=\"quoteinfo\"");
            Assert.Contains("'EDIT_QUOTE'", info);
            Assert.Contains("\"FirstName\":\"Bob\"", info);
            // Putting the quote's ID first makes this save an edit of that quote. QuoteInfo's JSON
            // has only one opening brace, so Replace changes only that one. The spouse becomes 45,
            // and the 3 units chosen earlier stay.
            string products = Compact(device.Send(QuoteInfo(45).Replace("{", "{\"ID\":" + id + ","), "id=\"products\"").Html);
            Assert.Contains("Spouse: Bob Baker, age 45, M", products);
            Assert.Contains("\"fldCAN1\":\"3\"", products);

            Assert.Contains("Applicant: Ann Baker, age 40", device.Menu("Products", "id=\"products\""));
        }

        [Fact]
        public void QuoteInfoIsRefusedWithoutDatesGenderOrStateOutsideTheDateLimitsOrWithAnIncompleteSpouse()
        {
            string valid = QuoteInfo(38);
            // Calls the validator directly, without the device. The lambda returns null when the
            // data passes and the message otherwise, and its flag switches which effective-date
            // limit applies.
            Func<string, bool, string> refused = (data, brivolio) =>
            {
                string msg = "";
                return QuoteInfoPageHelper.IsValidQuoteInfo(data, ref msg, null, brivolio, "Android") ? null : msg;
            };

            Assert.Null(refused(valid, false));
            // Without the flag, 184 days ahead is accepted and 185 is refused as more than 6
            // months. With the flag set, 92 is accepted and 93 is refused.
            Assert.Null(refused(valid.Replace(Date(Effective), Date(DateTime.Today.AddDays(184))), false));
            Assert.Contains("Issue Date cannot be blank", refused(valid.Replace(Date(Effective), ""), false));
            Assert.Contains("Applicant birthdate cannot be blank", refused(valid.Replace(Born(40), ""), false));
            Assert.Contains("Select Gender", refused(valid.Replace("\"radio-choice-b\":\"F\",", ""), false));
            Assert.Contains("Select State", refused(valid.Replace("\"TX\"", "\"none\""), false));
            Assert.Contains("Effective date cannot be earlier than today", refused(valid.Replace(Date(Effective), Date(DateTime.Today.AddDays(-1))), false));
            Assert.Contains("more than 6 months", refused(valid.Replace(Date(Effective), Date(DateTime.Today.AddDays(185))), false));
            Assert.Null(refused(valid.Replace(Date(Effective), Date(DateTime.Today.AddDays(92))), true));
            Assert.Contains("more than 90 days", refused(valid.Replace(Date(Effective), Date(DateTime.Today.AddDays(93))), true));
            Assert.Contains("Birth date cannot be in the future", refused(valid.Replace(Born(40), Date(DateTime.Today.AddDays(1))), false));
            // Swapping the spouse gender pair for an empty key of another name removes the gender
            // while keeping the JSON valid.
            Assert.Contains("Spouse birth date and gender is required", refused(valid.Replace("\"spgender-b\":\"M\"", "\"x\":\"\""), false));
            Assert.Contains("Spouse birth date and gender is required", refused(valid.Replace(Born(38), ""), false));
            Assert.Contains("Spouse birth date cannot be in the future", refused(valid.Replace(Born(38), Date(DateTime.Today.AddDays(1))), false));
            // February 30 does not exist, so this date fails as invalid rather than as lying in
            // the future.
            Assert.Contains("Spouse birth date is not a valid date", refused(valid.Replace(Born(38), "1980-02-30"), false));
        }
    }
}
