/*
 * Takes the quote info page's replies: a LogEvent is only logged, and any other message is handed
 * to QuoteInfoPageHelper to check and save. A non-empty message from the helper is shown and stops
 * the flow. Otherwise the quote id it returns is kept and the products page is opened through
 * QuoteListPage's edit path, as if the saved quote had been picked from the list.
 */
using System;
using Newtonsoft.Json.Linq;

namespace MobileAgentPortal
{
    /// <summary>
    /// The insured's and spouse's details for a quote; a valid save opens the products page.
    /// </summary>
    public class QuoteInfoPage : NavigationContentPage
    {
        public QuoteInfoPage()
        {
        }

        public QuoteInfoPage(string html, long savedQuoteId, long savedPolicyId)
        {
            SavedQuoteId = savedQuoteId;
            SavedPolicyId = savedPolicyId;
            SetPageCallback(html);
        }

        public override string GetScreenHtml(string data, Screen_Navigation nextScreen)
        {
            return new Config().GetHtml("quoteinfo");
        }

        public override void SetPageCallback(string html)
        {
            html = DRABEVOApp.SetLogoImageInHeader(html);
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "quoteinfo");
        }

        public void processCallback(string data)
        {
            try
            {
                JObject json = JObject.Parse(data);
                string action = (string)json["action"];

                if (action == "LogEvent")
                {
                    DRABEVOApp.LogMessage("QuoteInfoPage.processCallback() - " + json.ToString());
                    return;
                }

                DateTime birthdate = DateTime.MinValue;
                // The helper updates this local copy by ref, so SavedQuoteId keeps its old value
                // and the check below can still tell whether the quote was new.
                long savedQuoteId = SavedQuoteId;
                // Null when PolicyXML is empty; the helper gets it by ref and can hand back
                // another policy.
                PortalOutputPolicy policyXML = DRABEVOApp.PolicyXML.Count > 0 ? DRABEVOApp.PolicyXML[0] : null;

                string msg = QuoteInfoPageHelper.QuoteInfoSave(data, ref birthdate, DRABEVOApp.Agent, Xamarin.Forms.Device.RuntimePlatform, ref savedQuoteId, ref policyXML, string.Empty,
                    DRABEVOApp.PolicyXML, DRABEVOApp.SelectedProducts, DRABEVOApp.DatabaseSavedData, DRABEVOApp.Database, DRABEVOApp.PortalPolicies,
                    DRABEVOApp.LoginService, DRABEVOApp.LoginKey, DRABEVOApp.ApplicationName == "BRIVOLIO");

                if (msg.Length > 0)
                {
                    display("Quote Info", msg);
                    return;
                }

                if (SavedQuoteId <= 0)
                {
                    // A new quote is saved with its quote info alone; the products page takes the
                    // state from the saved quote, where an edited quote or a saved products page
                    // leaves it with the names and ages.
                    savedPolicies saved = new savedPolicies { id = SavedPolicyId, quote_id = savedQuoteId };
                    PolicyXMLHelper.UpdateSavedQuote(saved, DRABEVOApp.DatabaseSavedData, policyXML, DRABEVOApp.SelectedProducts, DRABEVOApp.LoginService);
                }
                SavedQuoteId = savedQuoteId;
                // The message matches an edit from the quote list, action EditQuote with the
                // quote's ID, so the same loading code builds the products page.
                JObject quote = new JObject();
                quote.Add("action", "EditQuote");
                quote.Add("ID", savedQuoteId);
                new QuoteListPage().LoadProductsPage(quote.ToString());
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("QuoteInfoPage.processCallback()", ex);
            }
        }
    }
}
