/*
 * Builds and shows the next screen of a policy application flow, driven by the screen list and
 * current screen held on DRABEVOApp. A NavigateToNextScreen overload marks the current screen
 * complete and saves the cached data. It then asks Screen_Navigation_Helper for the following
 * screen, maps that screen's html_file to a page type through GetNavigationContentPage, renders
 * the page's HTML, and swaps it in as the application's main page through NavigateTo. A screen
 * with no page type or with empty HTML is skipped by recursing. The end of the list, or the last
 * screen of a submitted policy, leads to the menu page instead.
 */
using MobileAgentPortal.Enums;
using System;
using System.Linq;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public class DeviceSpecificScreenNavigation
    {
        /// <summary>
        /// Maps a screen's html_file to a new page instance. It sets that screen as
        /// DRABEVOApp.CurrentScreen even when it returns null, and unknown names return null.
        /// </summary>
        public NavigationContentPage GetNavigationContentPage(Screen_Navigation screen)
        {
            DRABEVOApp.CurrentScreen = screen;

            switch (screen.html_file)
            {
                case "personalInfo":
                    return new PersonalInfoPage();
                case "Underwriting":
                    return new UnderwritingPage();
                case "authorizationPage":
                    return new AuthorizationPage();
                case "bankPage":
                    return new BankPage();
                case "verificationReminderPage":
                    // The reminder page is shown only for UWP-sourced policies, or when the
                    // applicant or payer signature is still empty. Otherwise the break falls
                    // through to return null, which makes the caller skip to the following screen.
                    if (DRABEVOApp.PolicyXML[0].PolicySource == "UWP" || DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignature == "" || DRABEVOApp.PolicyXML[0].PolicyControl.PayerSignature == "")
                        return new VerificationReminderPage();
                    break;
                case "replacementPage":
                    return new ReplacementPage();
                case "OOCPage":
                    return new OOCPage();
                case "deliveryConsentPage":
                    return new DeliveryConsentPage();
                case "electronicConsentPage":
                    return new ElectronicConsentPage();
                case "submissionPage":
                    return new SubmissionPage();
                case "disclosurePage":
                    return new DisclosurePage();
                case "LANDEZOMembership":
                    return new LANDEZOMembershipPage();
                case "AppticalPage":
                    return new AppticalPage();
                case "AMLPage":
                    return new AMLPage();
                case "Confirmation":
                    return new Confirmation();
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Navigates to next screen		
        /// </summary>
        /// <param name="html"></param>
        /// <param name="Navigation"></param>
        /// <param name="data"></param>
        /// <param name="savedPolicyId"></param>
        /// <param name="showlastpage"></param>
        public void NavigateToNextScreen(string html, INavigation Navigation, string data, long savedPolicyId, object showlastpage)
        {
            // Differs from the four-argument overload in three ways: the last-page check uses the
            // showlastpage argument, a submission-failure banner is rewritten, and IsVerified is
            // left untouched. Its skip recursion goes to the four-argument overload.
            try
            {
                MarkCurrentScreenAsComplete();

                DRABEVOApp.Database.SerializeCachedData(DRABEVOApp.GlobalCachedData);

                Screen_Navigation nextScreen = Screen_Navigation_Helper.GetNextScreen(DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation);

                // When the saved status is "Submitted", reaching the last screen returns to the
                // menu unless the caller asked for it. showlastpage must be a boxed bool, or the
                // cast throws and the catch below logs it.
                if (PolicyXMLHelper.GetSavedPolicyStatus(savedPolicyId, DRABEVOApp.DatabaseSavedData) == "Submitted" && Screen_Navigation_Helper.IsLastScreen(nextScreen, DRABEVOApp.ScreensNavigation) && !(bool)showlastpage)
                {
                    NavigateToMenuPage(Navigation);
                    return;
                }

                if (nextScreen != null)
                {
                    // Clearing ShowLastPage here means a later four-argument call on a submitted
                    // policy goes to the menu at the last screen.
                    if (Screen_Navigation_Helper.IsLastScreen(nextScreen, DRABEVOApp.ScreensNavigation))
                        DRABEVOApp.ShowLastPage = false;

                    // Records which product the coming screen belongs to. Indexing PolicyXML[0]
                    // needs at least one element, or the exception is logged and navigation stops.
                    if (DRABEVOApp.PolicyXML[0] != null)
                        DRABEVOApp.PolicyXML[0].CurrentPolicyProductCode = nextScreen.prod_code;

                    // This call also moves DRABEVOApp.CurrentScreen to nextScreen, so the label
                    // built below describes the new screen.
                    NavigationContentPage navPage = GetNavigationContentPage(nextScreen);
                    if (navPage != null)
                    {
                        navPage.SavedPolicyId = savedPolicyId;
                        navPage.ContentScreenNavigation = nextScreen;
                        // HTML is generated only when the caller passed an empty string. A
                        // non-empty html argument is shown as-is on the next screen.
                        if (html == string.Empty && nextScreen.html_file != null)
                        {
                            html = navPage.GetScreenHtml(data, nextScreen);

                            // The banner's trailing text depends on connectivity at submission.
                            // Online, it gains a sentence about an error submitting the policy;
                            // offline, it gains the saved-application and reconnect notice.
                            if (html.Contains("Quote Submission Failed!"))
                            {
                                if (DRABEVOApp.IsOnlineDuringSubmission)
                                    html = html.Replace("Quote Submission Failed!", "Quote Submission Failed! There was an error submitting the policy.");
                                else
                                    html = html.Replace("Quote Submission Failed!", "Quote Submission Failed! You appear to be offline right now. However your application was saved. Please reconnect to the internet to submit. Thank you for your business!");
                            }
                        }
                        // An empty string means the page has nothing to show, for example a
                        // DisclosurePage with no questions, so the screen is skipped.
                        if (html != "")
                        {
                            navPage.HtmlPage = html;
                            navPage.SetPageCallback(html);

                            string label = DRABEVOApp.CurrentScreen.description;
                            // Example: a repeated screen with two selected products, description
                            // "Health Questions" and marketing name "Plan A", is labelled "Health
                            // Questions [Plan A]". With one product, the label stays "Health
                            // Questions".
                            if (DRABEVOApp.CurrentScreen.repeat_for_products == true && DRABEVOApp.SelectedProducts.Count > 1)
                            {
                                label = label + " [" + DRABEVOApp.CurrentScreen.marketing_name + "]";
                            }

                            NavigateTo(new RootPage(navPage, label), Navigation);
                        }
                        else
                        {
                            // CurrentScreen already points at the skipped screen, so the recursive
                            // call marks it complete and looks up its successor. html is empty
                            // here, so the successor generates its own HTML.
                            NavigateToNextScreen(html, Navigation, data, savedPolicyId);
                        }
                    }
                    else
                    {
                        // No page type matched, but GetNavigationContentPage still set
                        // CurrentScreen, so recursion advances past this screen.
                        NavigateToNextScreen(html, Navigation, data, savedPolicyId);
                    }
                }
                else
                {
                    // A null next screen means the flow has run out of screens.
                    NavigateToMenuPage(Navigation);
                }
            }
            catch (Exception ex)
            {
                // Any exception stops navigation and is only logged, so the user stays on the
                // current page.
                DRABEVOApp.LogMessage("DeviceSpecificScreenNavigation.NavigateToNextScreen()", ex);
            }
        }

        /// <summary>
        /// Overload called from page callbacks. It follows the same flow, but its last-page check
        /// reads DRABEVOApp.ShowLastPage, and it sets the policy's IsVerified flag before showing
        /// the next screen.
        /// </summary>
        public void NavigateToNextScreen(string html, INavigation Navigation, string data, long savedPolicyId)
        {
            try
            {
                MarkCurrentScreenAsComplete();

                //Serialized the Global Cached Data anytime we go to the 'next screen'
                DRABEVOApp.Database.SerializeCachedData(DRABEVOApp.GlobalCachedData);

                Screen_Navigation nextScreen = Screen_Navigation_Helper.GetNextScreen(DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation);

                if (PolicyXMLHelper.GetSavedPolicyStatus(savedPolicyId, DRABEVOApp.DatabaseSavedData) == "Submitted" && Screen_Navigation_Helper.IsLastScreen(nextScreen, DRABEVOApp.ScreensNavigation) && !DRABEVOApp.ShowLastPage)
                {
                    NavigateToMenuPage(Navigation);
                    return;
                }

                if (nextScreen != null)
                {
                    // IsVerified becomes "1" when the applicant has signed, or when the next
                    // screen's category_id is 12 or 25. Otherwise it is "0", apart from the
                    // product and agent case below.
                    if (nextScreen.html_file == "verificationReminderPage" && DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignature != "")
                    {
                        //do not go the verification screen if electronic signature was given already.
                        nextScreen = Screen_Navigation_Helper.GetNextScreen(DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation);
                        DRABEVOApp.PolicyXML[0].IsVerified = "1";
                    }
                    else if (DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignature != "" || nextScreen.category_id.ToString() == "12" || nextScreen.category_id.ToString() == "25")
                    {
                        DRABEVOApp.PolicyXML[0].IsVerified = "1";
                    }
                    else
                    {
                        // Without a signature, a policy containing the product description checked
                        // here is still marked verified if the agent code starts,
                        // case-insensitively, with a listed prefix. For example, agent
                        // "011agent03x" matches the third prefix, while "012AGENT01" matches none
                        // and gets "0".
                        if (DRABEVOApp.PolicyXML[0].Policies.Any(p => p.ProductDesc == "Advantage Plus"))
                        {
                            if ("011AGENT01|011AGENT02|011AGENT03|011AGENT04|011AGENT05|011AGENT06|011AGENT07".ToLower().ToString().Split('|').ToList().Any(a => DRABEVOApp.Agent.ToLower().StartsWith(a)))
                                DRABEVOApp.PolicyXML[0].IsVerified = "1";
                            else
                                DRABEVOApp.PolicyXML[0].IsVerified = "0";
                        }
                        else
                        {
                            DRABEVOApp.PolicyXML[0].IsVerified = "0";
                        }
                    }

                    if (Screen_Navigation_Helper.IsLastScreen(nextScreen, DRABEVOApp.ScreensNavigation))
                        DRABEVOApp.ShowLastPage = false;

                    if (DRABEVOApp.PolicyXML[0] != null)
                        DRABEVOApp.PolicyXML[0].CurrentPolicyProductCode = nextScreen.prod_code;

                    NavigationContentPage navPage = GetNavigationContentPage(nextScreen);
                    if (navPage != null)
                    {
                        navPage.SavedPolicyId = savedPolicyId;
                        navPage.ContentScreenNavigation = nextScreen;

                        // Unlike the five-argument overload, the generated HTML is not rewritten
                        // for submission failures.
                        if (html == string.Empty && nextScreen.html_file != null)
                        {
                            html = navPage.GetScreenHtml(data, nextScreen);
                        }
                        if (html != "")
                        {
                            navPage.HtmlPage = html;
                            navPage.SetPageCallback(html);

                            string label = DRABEVOApp.CurrentScreen.description;
                            if (DRABEVOApp.CurrentScreen.repeat_for_products == true && DRABEVOApp.SelectedProducts.Count > 1)
                            {
                                label = label + " [" + DRABEVOApp.CurrentScreen.marketing_name + "]";
                            }

                            NavigateTo(new RootPage(navPage, label), Navigation);
                        }
                        else
                        {
                            // An empty page is skipped the same way as in the other overload:
                            // CurrentScreen points at it, so recursion moves past it.
                            NavigateToNextScreen(html, Navigation, data, savedPolicyId);
                        }
                    }
                    else
                    {
                        NavigateToNextScreen(html, Navigation, data, savedPolicyId);
                    }
                }
                else
                {
                    NavigateToMenuPage(Navigation);
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("DeviceSpecificScreenNavigation.NavigateToNextScreen()", ex);
            }
        }

        /// <summary>
        /// Navigates to main menu page
        /// </summary>
        /// <param name="Navigation"></param>
        private static void NavigateToMenuPage(INavigation Navigation)
        {
            // Loads the menu template and fills its error placeholder with the end-of-application
            // text.
            var html = new Config().GetHtml("menu").Replace("%ErrorMess%", "end of application");

            // For BRIVOLIO, the template's image paths, buttons, menu items and product text are
            // rewritten. These replacements only work while the exact strings still appear in the
            // menu template.
            if (DRABEVOApp.ApplicationName == "BRIVOLIO")
            {
                html = html.Replace("..\\images", "images");
                html = html.Replace("../images/dynamic-image.png", "images/dynamic-image-brivolio.png");

                html = html.Replace("class=\"form-row\" style=\"display:none;\"", "class=\"form-row\" style=\"display:inline;\""); //to run the scripts in the menupage.html
                html = html.Replace("mnuOldPortal2\"", "mnuOldPortal2\"  style=\"display:none\"  ");
                html = html.Replace("mnuGapTool\"", "mnuGapTool\"  style=\"display:none\"  ");
                html = html.Replace("drabevo-invite-btn", "brivolio-invite-btn");
                html = html.Replace("gtlink-btn", "unlink-btn");
                html = html.Replace("<b>Administrative Tools</b>", "");
                html = html.Replace("(Advantage Plus, New Cancer/HAS, Medicare Supplement)", "");
            }


            // Every path to the menu ends here, wrapping it in a RootPage titled "Main Menu".
            NavigateTo(new RootPage(new MenuPage(html), "Main Menu"), Navigation);
        }

        /// <summary>
        /// Marks a screen as completed when user clicks the Next button
        /// </summary>
        private static void MarkCurrentScreenAsComplete()
        {
            // With no current screen there is nothing to mark.
            if (DRABEVOApp.CurrentScreen != null)
            {
                // All is used only for its side effect. The lambda assigns true and returns true,
                // so All never stops early and marks every screen sharing the current screenOrder,
                // including repeated per-product entries with that order.
                DRABEVOApp.ScreensNavigation.Where(

                    o => o.screenOrder == DRABEVOApp.CurrentScreen.screenOrder

                    ).All(o => o.screenCompleted = true);
            }
        }

        /// <summary>
        /// Resets completion on every screen in the shared list, the counterpart of the marking
        /// done on each Next.
        /// </summary>
        public static void MarkAllScreensIncomplete()
        {
            foreach (var item in DRABEVOApp.ScreensNavigation)
            {
                item.screenCompleted = false;
            }
        }

        /// <summary>
        /// Ignores its Navigation argument and reads the current page from the application's main
        /// page. It throws InvalidCastException if the main page is not a RootPage, its Detail is
        /// not a NavigationPage, or the current page is not a NavigationContentPage.
        /// </summary>
        public static NavigationContentPage GetNavPageFromStack(INavigation Navigation)
        {
            var rootPage = (RootPage)Application.Current.MainPage;
            var mainNavPage = (Xamarin.Forms.NavigationPage)rootPage.Detail;
            var currContentPage = (NavigationContentPage)mainNavPage.CurrentPage;
            return currContentPage;
        }

        public static void NavigateTo(Page page, INavigation navigation)
        {
            try
            {
                // On iOS and UWP the main page is replaced directly. On Android the swap is queued
                // on the UI thread and the back button and navigation bar are hidden. Other device
                // types change nothing, and the navigation argument is not used.
                if (DRABEVOApp.DeviceType == deviceType.IOS || DRABEVOApp.DeviceType == deviceType.WINDOWS_UWP)
                {
                    Application.Current.MainPage = page;
                }
                else if (DRABEVOApp.DeviceType == deviceType.ANDROID)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The queued action runs after this method returns, so the outer catch
                        // cannot see its exceptions; they are caught and dropped here.
                        try
                        {
                            Application.Current.MainPage = page;
                            NavigationPage.SetHasBackButton(page, false);
                            NavigationPage.SetHasNavigationBar(page, false);
                        }
                        catch (Exception ex)
                        {
                            var err = ex.Message;
                        }
                    }
                    );
                }

            }
            catch (Exception ex)
            {
                var err = ex.Message;
            }
        }
    }


}
