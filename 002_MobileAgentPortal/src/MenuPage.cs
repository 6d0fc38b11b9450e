/*
 * Shows the main menu and routes its replies: each JSON message names the entry tapped, and that
 * entry either opens a new screen in the app or opens a link in the device's browser. A new quote
 * starts the quote info page with nothing saved and only the agent's states. Review & Resume
 * checks whether the device is online and then lists the saved policies. A failure, including an
 * unknown action, is logged rather than shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    /// <summary>
    /// The main menu: new quote, Review &amp; Resume, and the portal links that MenuPageHelper
    /// builds with the encrypted agent code.
    /// </summary>
    public class MenuPage : ContentPage
    {
        public MenuPage() : this(new Config().GetHtml("menu"))
        {
        }

        public MenuPage(string html)
        {
            // The %ErrorMess% placeholder is cleared, so the menu opens with no error text.
            html = DRABEVOApp.SetLogoImageInHeader(html.Replace("%ErrorMess%", ""));
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "menu");
        }

        /// <summary>
        /// The page sends {"action": the menu entry's id}, with "url" (and "gtURL" for the gap
        /// tool) for the links.
        /// </summary>
        public async void processCallback(string data)
        {
            try
            {
                JObject json = JObject.Parse(data);
                // url is read for every action; entries that open no link ignore it, and a missing
                // key gives null.
                string url = (string)json["url"];

                switch ((string)json["action"])
                {
                    case "mnuQuote":
                    case "mnuQuoteOnly":
                        OpenNewQuote();
                        break;
                    case "mnuReview":
                    case "quotelist":
                        // The method is async void, so an exception after this await is still
                        // caught by the catch below rather than reaching the caller.
                        await OpenQuoteList();
                        break;
                    case "mnuForms":
                        Device.OpenUri(new Uri(MenuPageHelper.openForms(url, DRABEVOApp.Agent)));
                        break;
                    case "mnuGapTool":
                        Device.OpenUri(new Uri(MenuPageHelper.openGapTool(url, DRABEVOApp.Agent, (string)json["gtURL"])));
                        break;
                    case "mnuCommissions":
                        Device.OpenUri(new Uri(MenuPageHelper.openCommissions(url, DRABEVOApp.Agent)));
                        break;
                    case "mnuOldPortal":
                    case "mnuOldPortal2":
                        Device.OpenUri(new Uri(MenuPageHelper.openOldPortal(url, DRABEVOApp.Agent)));
                        break;
                    case "mnuInvite":
                    case "btnMap":
                        Device.OpenUri(new Uri(MenuPageHelper.openDynamicLink(url)));
                        break;
                    case "LogEvent":
                        DRABEVOApp.LogMessage("MenuPage.processCallback() - " + json.ToString());
                        break;
                    default:
                        // An unknown action ends up in the catch below and is only logged.
                        throw new Exception("Unexpected value for action: " + (string)json["action"]);
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("MenuPage.processCallback()", ex);
            }
        }

        private void OpenNewQuote()
        {
            // Only the states the agent chose are offered.
            List<int> agentStates = DRABEVOApp.DatabaseSavedData.GetAgentStates().Select(s => s.StateID).ToList();
            // Example: if the agent's saved states have ids 3 and 7, only the database states with
            // id 3 or 7 are sent, in the database's order.
            string states = JsonConvert.SerializeObject(DRABEVOApp.Database.GetStates().Where(s => agentStates.Contains(s.id)).ToArray(), Formatting.None);

            // Each Replace fills a placeholder in the template's script; the empty objects and
            // 'NEW_QUOTE' describe a quote with nothing saved yet.
            string html = new Config().GetHtml("quoteinfo")
                .Replace("GetAvailableStates()", states)
                .Replace("GetSavedQuote()", "{}")
                .Replace("GetApplicant()", "{}")
                .Replace("GetSecondApplicant()", "{}")
                .Replace("GetScreenState()", "'NEW_QUOTE'")
                .Replace("GetPolicyControl()", "{}")
                .Replace("APPVERSION", DRABEVOApp.ApplicationVersion);

            // Passing -1 for both ids makes QuoteInfoPage treat the quote as new, since its
            // callback checks for an id of 0 or less.
            DeviceSpecificScreenNavigation.NavigateTo(new RootPage(new QuoteInfoPage(html, -1, -1), "Quote Info"), Navigation);
        }

        private async System.Threading.Tasks.Task OpenQuoteList()
        {
            // This instance only supplies the saved policies; the page shown is a second one built
            // from the filled template.
            QuoteListPage rows = new QuoteListPage();
            bool isOnline = await DRABEVOApp.RestService.isOnline();
            string html = new Config().GetHtml("quotelist")
                .Replace("GetSavedPolicies()", JsonConvert.SerializeObject(rows.GetSavedPolicies(isOnline), Formatting.None).Replace("</", "<\\/"));

            DeviceSpecificScreenNavigation.NavigateTo(new RootPage(new QuoteListPage(html), "Review & Resume"), Navigation);
        }
    }
}
