/*
 * Builds and handles the agent preferences screen. The constructor and GetScreenHtml turn the
 * stored state list into an HTML checkbox table and inject it into a page template. The
 * constructor pre-checks the states the agent already saved, registers the page under the key
 * "AgentPreferences" and shows it. GetScreenHtml returns a version with no boxes checked and no
 * header logo. processCallback reads the posted selections back, saves them with every category,
 * then builds the menu HTML and navigates to MenuPage.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using SQLite;

namespace MobileAgentPortal
{
    public class AgentPreferencesPage : NavigationContentPage
    {
        public AgentPreferencesPage (string html)
        {
            // All states sorted by description, so the rows appear alphabetically.
            var states = DRABEVOApp.Database.GetStates().OrderBy(o=>o.state_descr).ToList();
            var agentStates = DRABEVOApp.DatabaseSavedData.GetAgentStates().Select(s=>s.StateID).ToList();
            // States whose id is among the agent's saved StateIDs; used only to decide which rows
            // start checked.
            var activeStates = DRABEVOApp.Database.GetStates().Where(s=>agentStates.Contains(s.id));

            StringBuilder stateList = new StringBuilder();
            stateList.Append("<table border = '0' style='width: 300px'>");
            foreach(var state in states)
            {
                var checkState = false;
                // A row starts checked when its state_cd matches any active state; rows are
                // matched by state_cd, not by id.
                foreach(var item in activeStates)
                {
                    if(state.state_cd == item.state_cd)
                    {
                        checkState = true;
                    }
                }
                if(checkState)
                {
                    // For a state with id 5 this writes a checkbox named and identified state_5
                    // with value 5; the checked and unchecked rows differ only by the checked
                    // attribute.
                    stateList.Append("<tr><td style='width:100px'><input type = 'checkbox' name='state_" + state.id.ToString() + "' id = 'state_" + state.id.ToString() + "' value = '" + state.id.ToString() + "' checked/></td><td style = 'width: 100px'> " + state.state_descr + "</td></tr>");
                }else{
                    stateList.Append("<tr><td style='width:100px'><input type = 'checkbox' name='state_" + state.id.ToString() + "' id = 'state_" + state.id.ToString() + "' value = '" + state.id.ToString() + "' /></td><td style = 'width: 100px'> " + state.state_descr + "</td></tr>");
                }
            }
            stateList.Append("</table>");

            html = html.Replace("%StateList%", stateList.ToString());
            // %ErrorMess% is replaced with an empty string, so no error text shows on first
            // display.
            html = html.Replace("%ErrorMess%","");
            html = DRABEVOApp.SetLogoImageInHeader(html);
            // Registers the finished HTML with this page under the "AgentPreferences" key;
            // SetPageCallback below does the same for HTML supplied later.
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "AgentPreferences");
        }
        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "AgentPreferences");
        }

        public override string GetScreenHtml(string data, Screen_Navigation screen)
        {

            // Unlike the constructor, every checkbox here is unchecked, the template is loaded
            // here rather than passed in, the header logo is not set and nothing is registered.
            var states = DRABEVOApp.Database.GetStates().OrderBy(o => o.state_descr).ToList();
            StringBuilder stateList = new StringBuilder();
            stateList.Append("<table border = '0' style='width: 300px'>");
            foreach (var state in states)
            {
                stateList.Append("<tr><td style='width:100px'><input type = 'checkbox' name='state_" + state.id.ToString() + "' id = 'state_" + state.id.ToString() + "' value = '" + state.id.ToString() + "' /></td><td style = 'width: 100px'> " + state.state_descr + "</td></tr>");
            }
            stateList.Append("</table>");

            Config config = new Config();
            var html = config.GetHtml("AgentPreferences");
            html = html.Replace("%StateList%", stateList.ToString());
            html = html.Replace("%ErrorMess%", "");

            return html;
        }

        public async void processCallback(string data)
        {
            var nav = Navigation;
            List<agent_preferences_states> states = new List<agent_preferences_states>();
            var activeStates = DRABEVOApp.Database.GetStates().OrderBy(o=>o.state_descr).ToList();
            // The posted data must be a JSON object; each property value is cast to int as a
            // StateID, so {"state_5":"5","state_9":"9"} yields StateIDs 5 and 9 with row ids 1 and
            // 2.
            JObject returnedData = JObject.Parse(data);
            var Jdata = returnedData.Values();
            var count = 0;
            foreach (KeyValuePair<string, JToken> item in returnedData)
            {
                count = count + 1;
                var id = (int)item.Value;
                var state = new agent_preferences_states();
                state.AgentCode = DRABEVOApp.Agent;
                state.StateID = id;
                // Row ids are numbered from 1 in the order the properties arrive.
                state.id = count;
                states.Add(state);
            }

            count = 0;
            // Every category in the database is saved as selected; the posted data does not filter
            // them.
            var categories = DRABEVOApp.Database.GetCategories();
            List<agent_preferences_categories> selected_categories = new List<agent_preferences_categories>();
            foreach (var item in categories)
            {
                count = count + 1;
                var category = new agent_preferences_categories();
                category.AgentCode = DRABEVOApp.Agent;
                category.CategoryID = item.id;
                category.id = count;
                selected_categories.Add(category);
            }

            // Both lists are passed together, only after both are fully built.
            DRABEVOApp.DatabaseSavedData.updateAgentPreferences(states, selected_categories);
            Config config = new Config();
            var html = config.GetHtml("menu");
            // For "BRIVOLIO", the commissions and old portal entries are hidden by injecting
            // display:none after their quoted ids, and two headings are blanked; the match depends
            // on the exact text in the menu HTML.
            if (DRABEVOApp.ApplicationName == "BRIVOLIO")
            {
                html = html.Replace("mnuCommissions\"", "mnuCommissions\"  style=\"display:none\"  ");
                html = html.Replace("mnuOldPortal2\"", "mnuOldPortal2\"  style=\"display:none\"  ");
                html = html.Replace("<b>Administrative Tools</b>", "");
                html = html.Replace("(Advantage Plus, New Cancer/HAS, Medicare Supplement)", "");
            }
            // Navigation was captured at the start, before the database work.
            DeviceSpecificScreenNavigation.NavigateTo(new MenuPage(html), nav);
        }
    }
}
