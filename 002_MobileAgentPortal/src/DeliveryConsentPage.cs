/*
 * Shows the delivery consent screen and moves on when it is submitted. GetScreenHtml has a helper
 * fill the questions and the page data through ref arguments, then puts the data into the screen's
 * HTML template. processCallback navigates to the next screen only when the top page in the stack
 * is the consent screen.
 */
using System;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public class DeliveryConsentPage : NavigationContentPage
    {
        public DeliveryConsentPage()
        {
        }

        public DeliveryConsentPage(string html)
        {
            SetPageCallback(html);
        }

        public override string GetScreenHtml(string data, Screen_Navigation nextScreen)
        {
            PageQuestions[] questions = null;
            string deliveryConsentPgData = "";

            // Only the returned page data string is used here; the questions array filled through
            // the first ref argument is not read afterwards.
            DeliveryConsentPageHelper.GetDeliveryConsentPgHtml(DRABEVOApp.Database, ref questions, ref deliveryConsentPgData, DRABEVOApp.SelectedProducts, DRABEVOApp.PolicyXML[0]);

            var html = new Config().GetHtml(nextScreen.html_file);

            return html.Replace("GetConsentPgData()", deliveryConsentPgData);
        }

        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "deliveryConsent");
        }

        public async void processCallback(String data)
        {
            var navigation = Navigation;

            // Casts the last entry of the navigation stack directly, so a top page that is not a
            // NavigationContentPage throws an InvalidCastException.
            NavigationContentPage topPage = (NavigationContentPage)
                navigation.NavigationStack[navigation.NavigationStack.Count - 1];

            DRABEVOApp.CurrentScreen = topPage.ContentScreenNavigation;

            if (DRABEVOApp.CurrentScreen.html_file.ToLower() == "deliveryconsentpage")
            {
                new DeviceSpecificScreenNavigation().NavigateToNextScreen(String.Empty, navigation, data, topPage.SavedPolicyId);
            }
        }
    }
}
