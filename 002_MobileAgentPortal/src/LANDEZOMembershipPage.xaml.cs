/*
 * Shows one membership screen of a multi-screen policy flow and passes on what it submits. When
 * the page's HTML posts back, processCallback finds the navigation page on the stack and makes its
 * screen the current one. If that screen matches this page's screen, it writes the answers into
 * the first policy record (unless the saved policy is already marked Submitted), saves the policy
 * and moves to the next screen. GetScreenHtml builds the HTML through a helper and keeps the
 * questions it returns in ScreenQuestions.
 */
using Plugin.Messaging;
using System;
using System.Linq;
using System.Collections.Generic;
using Plugin.LatestVersion;
using Newtonsoft.Json.Linq;

namespace MobileAgentPortal
{
    public class LANDEZOMembershipPage : NavigationContentPage
    {
        string clientJavascript;

        /// <summary>
        /// Returning true marks the hardware back press as handled, so the back button does nothing
        /// on this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        public LANDEZOMembershipPage()
        {
            clientJavascript = string.Empty;
        }

        public LANDEZOMembershipPage(string html)
        {
            this.clientJavascript = string.Empty;
            this.SetPageCallback(html);
        }

        public override void SetPageCallback(string html)
        {
            // Registers under the key LANDEZOMembership so the shared callback routes this page's
            // messages to processCallback.
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "LANDEZOMembership");
        }

        public async void processCallback(string data)
        {
            try
            {
                var nav = Navigation;
                var navPage = DeviceSpecificScreenNavigation.GetNavPageFromStack(Navigation);
                DRABEVOApp.CurrentScreen = navPage.ContentScreenNavigation;

                // Acts only when the page found on the stack is on this page's own screen;
                // otherwise the message is dropped.
                if (DRABEVOApp.CurrentScreen == ContentScreenNavigation)
                {
                    if (DRABEVOApp.PolicyXML[0].NameInfo.Any(o => o.NameType == "IN"))
                    {
                        var current = DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "IN").First();
                    }
                    if (DRABEVOApp.PolicyXML[0].NameInfo.Any(o => o.NameType == "SP"))
                    {
                        var current = DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "SP").First();
                    }

                    // Answers are written into the policy only while it is not submitted, but the
                    // save and the move to the next screen happen either way.
                    if (PolicyXMLHelper.GetSavedPolicyStatus(navPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData) != "Submitted")
                    {
                        PolicyXMLHelper helper = new PolicyXMLHelper();
                        helper.PopulatePolicyXML(data, navPage.ScreenQuestions, DRABEVOApp.CurrentScreen, DRABEVOApp.PolicyXML[0]);
                    }
                    
                    await PolicyXMLHelper.SavedPolicyUpdate(navPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData, DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation, DRABEVOApp.PolicyXML[0], DRABEVOApp.SelectedProducts, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage, DRABEVOApp.RestService, DRABEVOApp.LoginService);
                    new DeviceSpecificScreenNavigation().NavigateToNextScreen(string.Empty, Navigation, data, navPage.SavedPolicyId);
					navPage = null;
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("LANDEZOMembershipPage.processCallback()", ex);
            }
        }

        public override string GetScreenHtml(string data, Screen_Navigation screen)
        {
            List<IQuestions> questions = null;

            // An empty string becomes an empty JSON object before the helper receives it.
            if (data == "")
                data = "{}";

            // The helper fills clientJavascript and questions through its ref parameters.
            string htmlData = LANDEZOMembershipPageHelper.GetScreenHtml(data, screen, ref clientJavascript, ref questions);
            ScreenQuestions = questions;

            return htmlData;
        }
    }
}
