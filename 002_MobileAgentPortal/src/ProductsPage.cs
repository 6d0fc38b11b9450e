/*
 * Handles the products screen's replies: each message carries an action, and the switch passes it,
 * with the app-wide policy, database and selection state, to ProductsPageHelper. Helpers that
 * return a message, or fill msg by ref, have it shown in a single alert after the switch. Save,
 * print and apply save the quote first, so SavedPolicyId is current before the print page or the
 * application screens use it. Errors, including unknown actions, are logged rather than shown.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MobileAgentPortal
{
    /// <summary>
    /// The products of a quote: benefits chosen and priced through ProductsPageHelper, saved with
    /// the quote, printed or e-mailed, and applied for.
    /// </summary>
    public class ProductsPage : NavigationContentPage
    {
        /// <summary>
        /// Set by SetPageCallback and passed with PageCallback to the helpers that work on this
        /// page's view; null until SetPageCallback runs.
        /// </summary>
        private object hybridWebView;

        public ProductsPage()
        {
        }

        public ProductsPage(string html, int savedQuoteId)
        {
            SavedQuoteId = savedQuoteId;
            // The policy id is looked up from the saved quote; SaveQuote later replaces it with
            // the id it returns.
            SavedPolicyId = DRABEVOApp.DatabaseSavedData.GetSavePolicyId(savedQuoteId);
            SetPageCallback(html);
        }

        public override string GetScreenHtml(string data, Screen_Navigation nextScreen)
        {
            return new Config().GetHtml("products");
        }

        public override void SetPageCallback(string html)
        {
            html = DRABEVOApp.SetLogoImageInHeader(html);
            hybridWebView = DRABEVOApp.PageCallback.SetPageCallback(html, this, "products");
        }

        private void SaveQuote(string data, PortalOutputPolicy policyXML)
        {
            // The returned id becomes this page's SavedPolicyId, which the print and apply paths
            // then hand on.
            SavedPolicyId = ProductsPageHelper.SaveQuoteAndPolicy(data, this, DRABEVOApp.DatabaseSavedData, policyXML, DRABEVOApp.AgentInfo,
                DRABEVOApp.SelectedProducts, DRABEVOApp.LoginService, DRABEVOApp.BenefitsList);
        }

        public void processCallback(string data)
        {
            try
            {
                JObject jObject = JObject.Parse(data);
                string action = (string)jObject["action"];
                // Each action below works on the first policy in PolicyXML.
                PortalOutputPolicy policyXML = DRABEVOApp.PolicyXML[0];
                // Stays empty unless an action sets it, so only those actions raise an alert.
                string msg = string.Empty;

                switch (action)
                {
                    case "GetBenefits":
                        // The benefit is added to SelectedProducts first; GetBenefits then returns
                        // the text, if any, shown after the switch.
                        ProductsPageHelper.AddBenefitToSelectedProducts(data, policyXML, DRABEVOApp.PortalPolicies, DRABEVOApp.Database, DRABEVOApp.SelectedProducts);
                        msg = ProductsPageHelper.GetBenefits(data, hybridWebView, DRABEVOApp.Database, DRABEVOApp.BenefitsList, policyXML, DRABEVOApp.PageCallback);
                        break;
                    case "GetBenefitAmount":
                        ProductsPageHelper.GetBenefitAmountCheckSpouseFirst(this, data, hybridWebView, policyXML, DRABEVOApp.PortalPolicies, DRABEVOApp.Database, DRABEVOApp.PageCallback,
                            DRABEVOApp.BenefitsList, DRABEVOApp.ChildBenefits, DRABEVOApp.JSCalls, DRABEVOApp.TotalExecutionTimeInMilliSeconds,
                            DRABEVOApp.BenefitsListByProduct, DRABEVOApp.AgentInfo, DRABEVOApp.SelectedProducts);
                        break;
                    case "RemoveXMLCase":
                        ProductsPageHelper.RemoveXMLCase(data, jObject, hybridWebView, policyXML, DRABEVOApp.Database, DRABEVOApp.PageCallback, DRABEVOApp.TotalExecutionTimeInMilliSeconds);
                        break;
                    case "UpdateMode":
                        ProductsPageHelper.UpdateMode(data, hybridWebView, policyXML, DRABEVOApp.BenefitsList, DRABEVOApp.Database, DRABEVOApp.PageCallback, DRABEVOApp.ChildBenefits);
                        break;
                    case "CopyRiders":
                        ProductsPageHelper.CopyRiders(data, jObject, ref msg, hybridWebView, policyXML, DRABEVOApp.Database, DRABEVOApp.PageCallback, DRABEVOApp.BenefitsList);
                        break;
                    case "CalculateUWCLSAmount":
                        msg = ProductsPageHelper.CalculateUWCLSAmount(data, hybridWebView, policyXML, DRABEVOApp.PortalPolicies, DRABEVOApp.Database, DRABEVOApp.ChildBenefits,
                            DRABEVOApp.BenefitsList, DRABEVOApp.PageCallback, DRABEVOApp.BenefitsListByProduct, DRABEVOApp.AgentInfo, DRABEVOApp.SelectedProducts);
                        break;
                    case "ClearBenefitsByCategory":
                        ProductsPageHelper.ClearBenefitsByCategory(data, ref msg, policyXML, DRABEVOApp.SelectedProducts);
                        break;
                    case "ClearSpouseBenefits":
                        // A null Policies array is treated as empty, so the loop then does
                        // nothing.
                        foreach (PortalOutputPoliciesPolicy policy in policyXML.Policies ?? new PortalOutputPoliciesPolicy[0])
                            ProductsPageHelper.ClearSpouseBenefits(data, policy);
                        break;
                    case "UncheckCB":
                        ProductsPageHelper.UncheckCB(data, hybridWebView, DRABEVOApp.PageCallback);
                        break;
                    case "SaveQuote":
                        SaveQuote(data, policyXML);
                        break;
                    case "PrintQuote":
                        // The print page, its PDF and mail name the agent that saving puts on the
                        // policy, and its way back reloads the saved quote.
                        SaveQuote(data, policyXML);
                        string page = ProductsPageHelper.GetPrintPageContents(policyXML, DRABEVOApp.ApplicationName, DRABEVOApp.SelectedProducts, DRABEVOApp.Database);
                        DeviceSpecificScreenNavigation.NavigateTo(new RootPage(new PDFPage(page, SavedPolicyId), "Products"), Navigation);
                        break;
                    case "Apply":
                        SaveQuote(data, policyXML);
                        // The screens still to complete come from the selected products and the
                        // policy's issue state, and replace any earlier list.
                        DRABEVOApp.ScreensNavigation = new Screen_Navigation_Helper().GetScreensToComplete(DRABEVOApp.SelectedProducts, DRABEVOApp.Database, policyXML.PolicyControl.IssueState);
                        // The application starts at its first screen.
                        DRABEVOApp.CurrentScreen = null;
                        // The saved policy id from SaveQuote goes with the navigation, so the
                        // application screens work on this saved policy.
                        new DeviceSpecificScreenNavigation().NavigateToNextScreen(string.Empty, Navigation, data, SavedPolicyId);
                        break;
                    case "LogEvent":
                        DRABEVOApp.LogMessage("ProductsPage.processCallback() - " + jObject.ToString());
                        break;
                    default:
                        throw new Exception("Unexpected value for action: " + action);
                }

                // A single alert titled Products shows whatever message an action set.
                if (msg.Length > 0)
                    display("Products", msg);
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.processCallback()", ex);
            }
        }
    }
}
