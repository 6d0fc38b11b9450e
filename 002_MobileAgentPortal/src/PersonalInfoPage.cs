/*
 * Personal information screen. GetScreenHtml asks a helper for the markup and the question list,
 * and stores the questions so the callback can map the posted answers onto the policy. On
 * callback, answers are written into the cached policy unless it is already submitted. Signature
 * text that no longer matches the applicant's or spouse's entered name is replaced. The policy is
 * then saved and navigation continues. The hardware back button is suppressed.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using ZXing.Common;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Internals;

namespace MobileAgentPortal
{
    public class PersonalInfoPage : NavigationContentPage
    {

        private string clientJavascript;

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so it does not pop the page.
            return true;
        }
        public PersonalInfoPage()
        {
            this.clientJavascript = string.Empty;
        }
        public PersonalInfoPage(string html)
        {
            this.clientJavascript = string.Empty;
            SetPageCallback(html);
        }

        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "PersonalInfo");
        }

        public async void processCallback(string data)
        {
            // The screen data and saved policy ID come from the navigation page found on the
            // stack, not from this instance.
            var navPage = DeviceSpecificScreenNavigation.GetNavPageFromStack(this.Navigation);
            var currentScreen = navPage.ContentScreenNavigation;

            DRABEVOApp.CurrentScreen = currentScreen;


            try
            {
                // The policy is updated and saved only on the "personalinfo" screen. Navigation
                // below still runs for any screen.
                if (DRABEVOApp.CurrentScreen.html_file.ToLower() == "personalinfo")
                {
                    if (DRABEVOApp.PolicyXML[0].NameInfo.Any(o => o.NameType == "IN"))
                    {
                        var applicantNames = DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "IN").First();
                    }

                    if (DRABEVOApp.PolicyXML[0].NameInfo.Any(o => o.NameType == "SP"))
                    {
                        var spouseNames = DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "SP").First();
                    }

                    // A policy whose status is "Submitted" is not overwritten with the posted
                    // data.
                    var status = PolicyXMLHelper.GetSavedPolicyStatus(navPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData);

                    if (status != "Submitted")
                        new PolicyXMLHelper().PopulatePolicyXML(data, navPage.ScreenQuestions, DRABEVOApp.CurrentScreen, DRABEVOApp.PolicyXML[0]);

                    //KEEP ALL CHARACTERS LOWERCASED TO COMPARE THE NAMES
                    //Assuming these names exists in the PolicyXML exists, then we should
                    //see if the sigature declarations aren't different or disimilar to the names
                    //already entered into the personal info.

                    var fullText = $"{DRABEVOApp.PolicyXML[0].NameInfo[0].FirstName.ToLower()} {DRABEVOApp.PolicyXML[0].NameInfo[0].MiddleName.ToLower()} {DRABEVOApp.PolicyXML[0].NameInfo[0].LastName.ToLower()}";
                    // An empty signature is left alone. Otherwise the lowercased "first middle
                    // last" name and the signature are compared with spaces and dots removed. For
                    // example, "ab c. de" and "ab c de" both reduce to "abcde" and match. The
                    // comparison is case-sensitive, so "AB C DE" is replaced by the lowercased
                    // name.
                    if ((DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignatureTextBox != "") 
                        && (fullText.Replace(" ", "").Replace(".","") != DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignatureTextBox.Replace(" ", "").Replace(".", "")))
                    {
                            DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignatureTextBox = fullText;
                    }

                    // The spouse check runs only when the Spouse flag is the string "True", and it
                    // takes the spouse's name from NameInfo[1].
                    if (DRABEVOApp.PolicyXML[0].PolicyControl.Spouse == "True")
                    {
                        fullText = $"{DRABEVOApp.PolicyXML[0].NameInfo[1].FirstName.ToLower()} {DRABEVOApp.PolicyXML[0].NameInfo[1].MiddleName.ToLower()} {DRABEVOApp.PolicyXML[0].NameInfo[1].LastName.ToLower()}";
                        if ((DRABEVOApp.PolicyXML[0].PolicyControl.SpouseSignatureTextBox != "")
                            && (fullText.Replace(" ", "").Replace(".", "") != DRABEVOApp.PolicyXML[0].PolicyControl.SpouseSignatureTextBox.Replace(" ", "").Replace(".", "")))
                        {
                            DRABEVOApp.PolicyXML[0].PolicyControl.SpouseSignatureTextBox = fullText;
                        }
                    }

                    await PolicyXMLHelper.SavedPolicyUpdate(
                            navPage.SavedPolicyId, 
                            DRABEVOApp.DatabaseSavedData, 
                            DRABEVOApp.CurrentScreen, 
                            DRABEVOApp.ScreensNavigation, 
                            DRABEVOApp.PolicyXML[0], 
                            DRABEVOApp.SelectedProducts, 
                            DRABEVOApp.AgentInfo, 
                            DRABEVOApp.ShowLastPage, 
                            DRABEVOApp.RestService, 
                            DRABEVOApp.LoginService);
                }

                // Navigation is inside the try block, so an exception during the update is only
                // logged and the screen does not advance.
                new DeviceSpecificScreenNavigation().NavigateToNextScreen(string.Empty, this.Navigation, data, navPage.SavedPolicyId);
                navPage = null;
            }


            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("PersonalInfoPage.processCallback()", ex);
            }
        }


        public override string GetScreenHtml(string data, Screen_Navigation screen)
        {
            List<IQuestions> questions = null;
            // The helper fills clientJavascript and the question list by reference. The list is
            // stored so processCallback can pass it to PopulatePolicyXML, which means this must
            // run before the callback.
            string html = PersonalInfoPageHelper.GetScreenHtml(data, screen, ref clientJavascript, ref questions);
            this.ScreenQuestions = questions;
            return html;
        }

    }
}
