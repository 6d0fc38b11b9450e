/*
 * Renders and handles the verification reminder screen. GetScreenHtml loads the screen's HTML file
 * and patches it with string replacements: a verification flag, a notify hook, brand wording, and
 * an extra script call for certain agent codes. The page registers itself with the app's page
 * callback under "verificationReminderPage". processCallback then handles messages from the web
 * content. "showpdf" opens a how-to PDF. Any other message sets IsVerified to "0", saves the
 * policy and moves to the next screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MobileAgentPortal
{
	public class VerificationReminderPage : NavigationContentPage
    {
		private object _webView;

		/// <summary>
		/// This constructor does not register the page callback, so processCallback is reached only
		/// through the constructor that takes HTML.
		/// </summary>
		public VerificationReminderPage()
		{

		}

        public VerificationReminderPage(string html)
        {
            SetPageCallback(html);
        }

        public override string GetScreenHtml(string data, Screen_Navigation nextScreen)
        {
            Config config = new Config();

            string html = config.GetHtml(nextScreen.html_file);

            // The script call GetVerificationPageData() becomes a literal: "YES" when IsVerified
            // is "0", otherwise "NO".
            if (DRABEVOApp.PolicyXML[0].IsVerified == "0")
            {
                html = html.Replace("GetVerificationPageData()", "\"YES\"");
            }
            else
            {
                html = html.Replace("GetVerificationPageData()", "\"NO\"");
            }

            // Both placeholders are replaced on every platform, so the page's button posts
            // 'showpdf' through window.external.notify, which processCallback handles.
            html = html.Replace("NotUWP=true", "NotUWP=false");
            html = html.Replace("//Call UWP function//", "window.external.notify('showpdf');");

            if (DRABEVOApp.ApplicationName == "BRIVOLIO")
            {
                // Brand-specific wording: BRIVOLIO swaps call length, phone numbers, support text
                // and hides the information and hint rows.
                html = html.Replace("The length of the call is approximately 2 minutes", "This call will take only a few minutes to complete");
                html = html.Replace("DRABEVO’s", "BRIVOLIO’s");
                html = html.Replace("800-555-0100", "<b><u>800-555-0101</u></b> (800-555-0101)");
                html = html.Replace("Having difficulty with the toll-free phone number? You may try a direct toll call to the alternative phone number (555)555-0102.", 
                    "Should you experience any difficulty, please <a href=\"#\" target=\"_blank\" onclick=\"OpenPDF()\">click here</a> or contact BRIVOLIO Sales Support at 800-555-0103. Monday through Thursday 8:00AM to 5:00PM Central Time or Friday 8:00AM to 12:00PM Central Time.");
                html = html.Replace("DRABEVO will", "BRIVOLIO will");
                // Rows are hidden by rewriting their exact id and class text to the Invisible
                // class; if the markup differs, the replacement silently does nothing.
                html = html.Replace("id=\"information\" class=\"form-row\"","class=\"Invisible\"");
                html = html.Replace("id=\"hint\" class=\"form-row\"", "class=\"Invisible\"");
                html = html.Replace("<span class=\"header-text\" style=\"font-weight:bold;font-style:italic;\">Thank you for your business!</span>","<span style=\"font-size:Larger;font-weight:bold;font-style:italic;color:red;\">Time-saving hint!</span>&nbsp;&nbsp;<span style=\"font-weight:bold;\">Have the applicant(s) complete the verification call BEFORE you submit the e-Signature application.This will allow BRIVOLIO to begin underwriting without delay.</span> ");
            }
            else
            {
                // Other brands keep the information and hint rows but hide the sales support row.
                html = html.Replace("id=\"salessupport\" class=\"form-row\"", "class=\"Invisible\"");
            }

            // Prefixes are lowercased and matched with StartsWith, so an agent code "011MOD19X"
            // matches "011mod19" and enables the ShowEhealth call.
            List<string> agents = "0116EH|011ipad2|011BB123|011CC123|011MOD19|011MODJJ|011MODLL".ToLower().Split('|').ToList();
            if (agents.Any(a => DRABEVOApp.Agent.ToLower().StartsWith(a)))
            {
                html = html.Replace("//ShowEhealth()//", "ShowEhealth();");
            }

            return html;
        }

        public override void SetPageCallback(string html)
		{
			DRABEVOApp.PageCallback.SetPageCallback(html, this, "verificationReminderPage");
		}

		public async void processCallback(string data)
		{
            if (data == "showpdf")
            {
                // On UWP the brand's bundled PDF is launched locally; other platforms open the
                // hosted how-to document whatever the brand.
                if (Device.RuntimePlatform == "UWP")
                {
                    if (DRABEVOApp.ApplicationName == "BRIVOLIO")
                        DRABEVOApp.PageCallback.LaunchFile("BRIVOLIO_Phone_Verification_Memo.pdf");
                    else
                        DRABEVOApp.PageCallback.LaunchFile("Verification Call - How To.pdf");
                    return;
                }

                Device.OpenUri(new Uri("https://eapp.insurer.example/Doc/Verification%20Call%20-%20How%20To.pdf"));
                return;
            }

			var navigation = Navigation;
			// The top of the navigation stack is treated as the current page, and the cast
			// requires it to be a NavigationContentPage.
			NavigationContentPage currentNavPage = (NavigationContentPage)navigation.NavigationStack[(navigation.NavigationStack.Count - 1)];
			DRABEVOApp.CurrentScreen = currentNavPage.ContentScreenNavigation;

            // Callbacks that arrive after navigation has moved off this screen are ignored, so
            // nothing is saved or navigated.
            if (DRABEVOApp.CurrentScreen.html_file.ToLower() != "verificationreminderpage")
                return;

            DRABEVOApp.PolicyXML[0].IsVerified = "0";

            // The save is awaited before navigating, so the changed flag and current screen are
            // stored first.
            await PolicyXMLHelper.SavedPolicyUpdate(currentNavPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData, DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation, DRABEVOApp.PolicyXML[0], DRABEVOApp.SelectedProducts, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage,
					DRABEVOApp.RestService, DRABEVOApp.LoginService);

			var deviceSpecificScreenNavigation = new DeviceSpecificScreenNavigation();
			// The callback data is passed on to choose the next screen for the same saved policy.
			deviceSpecificScreenNavigation.NavigateToNextScreen(string.Empty, navigation, data, currentNavPage.SavedPolicyId);
			navigation = null;
			currentNavPage = null;
		}
	}
}
