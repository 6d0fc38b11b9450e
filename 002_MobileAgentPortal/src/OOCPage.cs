/*
 * Builds the outline-of-coverage screen. It loads the HTML template and the coverage rows for the
 * product and state, then works out each row's visibility and required flags. For each visible row
 * it appends a bold money or period value, computed from the policy's insured or spouse benefits.
 * The rows are then serialized to JSON and written into the template. When the page calls back,
 * the cached policy is updated and navigation moves to the next screen. The save runs first, and
 * navigation happens even if that save fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public class OOCPage : NavigationContentPage
    {

        public OOCPage(string html)
        {
            SetPageCallback(html);
        }

        public OOCPage()
        {

        }

        /// <summary>
        /// Loads the outline of coverage Html page to emit 
        /// to the main form
        /// </summary>
        public override string GetScreenHtml(string data, Screen_Navigation nextScreen)
        {
            // The template file comes from the navigation entry, and the product ID is converted
            // to a 16-bit integer for the coverage lookup.
            string html = new Config().GetHtml(nextScreen.html_file);

            List<OutlineCoverageData> questions;

            questions = DRABEVOApp.Database.GetOOCData(
                Convert.ToInt16(nextScreen.product_id)
                , nextScreen.state
            );

            var index = 0;
            bool first = true;
            foreach (OutlineCoverageData question in questions)
            {
                if (first)
                {
                    question.isVisible = Validator.ComputeCondition(question.display_condition,
                        true, DRABEVOApp.PolicyXML[0], nextScreen.prod_code);

                    //Javascript in particular, needs to 
                    //adjust the question visibility, but since
                    //its being loaded to the html here it can't be
                    //updated there, so instead this calculation occurs
                    //here instead.
                    question.question_required = Validator.ComputeCondition(question.question_required_condition,
                        question.question_required, DRABEVOApp.PolicyXML[0], nextScreen.prod_code);
                }

                first = true;

                // The returned flag decides whether the next row's conditions are evaluated, so
                // the row index must advance in step with the loop.
                first = PolicyXMLHelper.PerformSignatureVisibilityLogic(
                    nextScreen,
                    questions.ToList<IQuestions>(),
                    index,
                    first,
                    question,
                    DRABEVOApp.PolicyXML[0]);

                index++;
            }

            // The same question objects are reused, so the visibility and requirement flags set in
            // the loop above are carried into this array.
            var outlineCoverage = questions.ToArray();

            var policyByProduct = PolicyXMLHelper.GetPolicyByProduct(nextScreen.prod_code, DRABEVOApp.PolicyXML[0]);

            decimal applicantAnnualPremiumSum = 0.0m;
            decimal spouseAnnualPremiumSum = 0.0m;

            // Visibility is computed again here for every row. Only visible rows get a value
            // appended.
            for (var i = 0; i < outlineCoverage.Length; i++)
            {
                outlineCoverage[i].isVisible = Validator.ComputeCondition(
                    outlineCoverage[i].display_condition, 
                    true, 
                    DRABEVOApp.PolicyXML[0], 
                    nextScreen.prod_code);
                if (outlineCoverage[i].isVisible)
                {
                    // The benefit code is slash-separated. An example is "sp/A+B/premium/12": its
                    // first part selects spouse or insured, the next-to-last part holds the
                    // '+'-joined product prefixes, and the last part names the value to show. An
                    // optional trailing number divides the result.
                    var benefitCodes = outlineCoverage[i].benefit_code?.Split('/');

                    if (benefitCodes != null && benefitCodes.Length >= 2)
                    {
                        var multiplier = 1;
                        // On failure TryParse writes 0, so the multiplier is reset to 1. On
                        // success the numeric part is dropped, which makes the value name the last
                        // element again. For example, "sp/A+B/premium/12" becomes
                        // ["sp","A+B","premium"] with multiplier 12.
                        if (!Int32.TryParse(benefitCodes[benefitCodes.Length - 1].ToLower(), out multiplier))
                        {
                            multiplier = 1;
                        }
                        else
                        {
                            var newBenefitCodes = new List<string>(benefitCodes);
                            newBenefitCodes.RemoveAt(benefitCodes.Length - 1);
                            benefitCodes = newBenefitCodes.ToArray();
                        }

                        // Any first part other than "sp" (case-insensitive) means the insured.
                        // When there are only two parts, the first part also serves as the prefix
                        // list.
                        var isInsured = benefitCodes[0].ToLower() != "sp";
                        var policyBenefits = isInsured ? policyByProduct.BenefitInfoForInsured : policyByProduct.BenefitInfoForSpouse;
                        var selectedBenefitCodes = benefitCodes[benefitCodes.Length - 2].Split('+');

                        // Benefits are matched by product ID prefix. With "A+B", any benefit whose
                        // ID starts with "A" or "B" is included.
                        var filteredPolicyBenefits = policyBenefits.Where(b => b.StartsWithAny(selectedBenefitCodes));

                        var text = string.Empty;

                        switch (benefitCodes[benefitCodes.Length - 1].ToLower())
                        {
                            case "premium":
                                // Annual premiums are added to running per-person totals before
                                // dividing. An annual sum of 1200 with multiplier 12 shows as 100
                                // in the current culture's currency format.
                                var annualPremiumSum = filteredPolicyBenefits.Sum(b => b.AnnualPremium);
                                applicantAnnualPremiumSum += isInsured ? annualPremiumSum : 0.0m;
                                spouseAnnualPremiumSum += isInsured ? 0.0m : annualPremiumSum;
                                var modalPremiumSum = annualPremiumSum / multiplier;
                                text = modalPremiumSum.ToString("C2");
                                break;
                            case "amount":
                                // Each benefit amount is scaled by its own unit multiplier before
                                // the row's divisor is applied.
                                var benefitAmount = filteredPolicyBenefits.Sum(a => a.BenefitAmount * a.GetMultiplier()) / multiplier;
                                text = benefitAmount.ToString("C2");
                                break;
                            case "benefitperiod":
                                // Only the first matching benefit's period is used. A numeric
                                // period is divided by the multiplier and shown in fixed-point
                                // form; non-numeric text is shown as is.
                                if (filteredPolicyBenefits.Count() > 0)
                                {
                                    text = filteredPolicyBenefits.First().BenefitPeriod;
                                    if (decimal.TryParse(text, out decimal b))
                                    {
                                        var bp = b / multiplier;
                                        text = bp.ToString("F");
                                    }
                                }
                                break;
                            case "totalpremium":
                                // These totals only include premium rows that come earlier in the
                                // array, so a "totalpremium" row must follow the premium rows it
                                // sums.
                                var amount = isInsured ? applicantAnnualPremiumSum : spouseAnnualPremiumSum;
                                var premiumDisplaySum = amount / multiplier;
                                text = premiumDisplaySum.ToString("C2");
                                break;
                            default:
                                DRABEVOApp.LogMessage("OOCPage.GetScreenHtml() - Unexpected benefit code: " + benefitCodes[benefitCodes.Length - 1].ToLower());
                                break;
                        }

                        // An unknown value name is logged and leaves text empty, so only an empty
                        // bold tag is appended.
                        outlineCoverage[i].question_text = outlineCoverage[i].question_text + " <b>" + text + "</b>";
                    }
                }
            }

            PolicyXMLHelper.PopulateResponse(outlineCoverage.ToList<IQuestions>(), nextScreen, DRABEVOApp.PolicyXML[0]);

            var questionsString = JsonConvert.SerializeObject(outlineCoverage);

            // The literal "GetOOCData()" in the template is replaced by the JSON array, so the
            // page script receives the rows as data.
            html = html.Replace("GetOOCData()", questionsString);

            return html;
        }

        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, typeof(OOCPage).Name);
        }

        /// <summary>
        /// Receives the Callback from the HTML Page
        /// </summary>
        /// <param name="data">Received data in the callback</param>
        public async void processCallback(string data)
        {
            NavigationContentPage thisScreen;
            
            // The page on top of the navigation stack supplies the screen and saved policy ID. It
            // must be a NavigationContentPage or the cast throws.
            thisScreen = (NavigationContentPage)Navigation.NavigationStack[Navigation.NavigationStack.Count - 1];
            var currentScreen = thisScreen.ContentScreenNavigation;
            DRABEVOApp.CurrentScreen = currentScreen;
            
            try
            {

                //Saves the policy in the state it currently is
                //in the cache.  Not yet saved to the server
                if (Screen_Navigation_Helper.IsSecondToLastScreen(DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation))
                {
                    // The indicator is shown only before the second-to-last screen, but it is
                    // hidden after the update either way.
                    PolicyXMLHelper.ShowActivityIndicator(true, this);
                }
                await PolicyXMLHelper.SavedPolicyUpdate(
                    thisScreen.SavedPolicyId, 
                    DRABEVOApp.DatabaseSavedData, 
                    DRABEVOApp.CurrentScreen, 
                    DRABEVOApp.ScreensNavigation, 
                    DRABEVOApp.PolicyXML[0], 
                        DRABEVOApp.SelectedProducts, 
                        DRABEVOApp.AgentInfo, 
                        DRABEVOApp.ShowLastPage, 
                        DRABEVOApp.RestService, 
                        DRABEVOApp.LoginService);
                PolicyXMLHelper.ShowActivityIndicator(false, this);

            }

            catch (Exception ex)
            {
                // A failed update is reported in an alert on the main thread, and the code then
                // falls through to navigation.
                PolicyXMLHelper.ShowActivityIndicator(false, this);
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.DisplayAlert("Submit Policy Error", ex.Message, "OK");
                });
            }

            // Navigation runs after both a successful and a failed save.
            new DeviceSpecificScreenNavigation().NavigateToNextScreen(string.Empty, this.Navigation, data, thisScreen.SavedPolicyId);
        }
    }
}
