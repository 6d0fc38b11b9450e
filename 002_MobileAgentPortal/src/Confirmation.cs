/*
 * Builds the confirmation screen from the first policy and the chosen products, and on the page's
 * reply moves on to the next screen in the app's navigation.
 */
using System;

namespace MobileAgentPortal
{
    /// <summary>
    /// Shows the chosen coverage and premiums for the agent to confirm, then moves on.
    /// </summary>
    public class Confirmation : NavigationContentPage
    {
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the agent cannot leave this
            // screen that way.
            return true;
        }

        public override string GetScreenHtml(string data, Screen_Navigation nextScreen)
        {
            string confirmationData = ProductsPageHelper.GetConfirmationContents(DRABEVOApp.PolicyXML[0], DRABEVOApp.ApplicationName, DRABEVOApp.SelectedProducts, DRABEVOApp.Database);

            // An empty result becomes an empty JSON array, so the page's script still gets valid
            // JSON where GetConfirmationData() stood.
            return new Config().GetHtml(nextScreen.html_file).Replace("GetConfirmationData()", confirmationData == string.Empty ? "[]" : confirmationData);
        }

        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "Confirmation");
        }

        public void processCallback(string data)
        {
            try
            {
                var navPage = DeviceSpecificScreenNavigation.GetNavPageFromStack(Navigation);
                // The current screen is set to this page's entry first, so the next screen is
                // chosen after this one.
                DRABEVOApp.CurrentScreen = navPage.ContentScreenNavigation;
                new DeviceSpecificScreenNavigation().NavigateToNextScreen(string.Empty, Navigation, data, navPage.SavedPolicyId);
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("Confirmation.processCallback()", ex);
            }
        }
    }
}
