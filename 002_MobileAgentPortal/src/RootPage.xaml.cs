/*
 * Hosts each screen inside a master-detail shell, with a side menu as master and the given page
 * wrapped in a colored NavigationPage as detail. Selecting a menu item calls NavigateTo, which
 * dispatches on the item's title. Most titles build a new RootPage around a freshly created page,
 * while sign-off and review replace the application's MainPage outright. State moves between
 * screens only through DRABEVOApp statics and the SavedPolicyId copied from the current page on
 * the navigation stack. Errors are logged and never rethrown, so a failed selection leaves the
 * current screen in place.
 */
using System;
using TelraNo;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using Plugin.Messaging;

namespace MobileAgentPortal
{
    /// <summary>
    /// Side-menu shell used for every screen; each navigation builds a new RootPage around the
    /// target page, so state is carried only through DRABEVOApp statics and SavedPolicyId.
    /// </summary>
    public class RootPage : MasterDetailPage
    {
        public RootPage(ContentPage page, string title)
        {
            // The header color comes from the platform's IDeviceLayout service and is parsed as
            // hex for the bar background.
            string header_bg_hex = DependencyService.Get<IDeviceLayout>().GetHeaderBackgroundHex();

            var menuPage = new SideMenuPage();
            // The "as" cast gives null when the selection is cleared, which NavigateTo ignores.
            menuPage.Menu.ItemSelected += (sender, e) => NavigateTo(this, e.SelectedItem as MenuItem);
            Master = (Page)menuPage;

            page.Title = title;
            this.Detail = (Page)new NavigationPage(page)
            {                
                BarBackgroundColor = Color.FromHex(header_bg_hex),
                BarTextColor = Color.White
            };

            // Each time the menu opens, a new SideMenuPage is built and wired, replacing the one
            // created here.
            this.Master.Appearing += (sender, e) => Master_Appearing(this, e);
            this.MasterBehavior = MasterBehavior.Popover;


        }

        /// <summary>
        /// Returning true marks the hardware back button as handled, so it never pops the page.
        /// Moving between screens goes through the menu.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        private void Master_Appearing(object sender, EventArgs e)
        {
            // The new menu instance has no handlers, so ItemSelected must be attached again or
            // selections would do nothing.
            var menuPage = new SideMenuPage();
            menuPage.Menu.ItemSelected += (sender1, e1) => NavigateTo(this, e1.SelectedItem as MenuItem);
            ((MasterDetailPage)sender).Master = (Page)menuPage;
        }


        public void NavigateTo(object sender, MenuItem menu)
        {
            try
            {
                // Clearing SelectedItem at the end of NavigateTo raises ItemSelected again with
                // null. This return stops that second call.
                if (menu == null)
                    return;

                if (menu.Title == "Main Menu")
                {                    
                    string html = (new Config()).GetHtml("menu");
                    INavigation navigation = ((RootPage)sender).Navigation;
                    DeviceSpecificScreenNavigation.NavigateTo(new RootPage((new MenuPage(html)), "Main Menu"), navigation);
                }                
                else if (menu.Title == "Agent Preferences")
                {
                    string html = (new Config()).GetHtml("AgentPreferences");
                    INavigation navigation = ((RootPage)sender).Navigation;
                    DeviceSpecificScreenNavigation.NavigateTo(new RootPage((new AgentPreferencesPage(html)), "Agent Preferences"), navigation);
                }
                else if (menu.Title == "Products")
                {
                    try
                    {
                        // SavedPolicyId comes from the NavigationContentPage found on the current
                        // stack.
                        NavigationContentPage ncp = DeviceSpecificScreenNavigation.GetNavPageFromStack(base.Navigation);

                        savedPolicies savedPolicies3 = DRABEVOApp.DatabaseSavedData.GetSavedPolicy(ncp.SavedPolicyId);

                        JObject jObject = new JObject();
                        jObject.Add("action", "EditQuote");

                        // When no saved policy exists for that id, "-1" is sent as the quote ID.
                        if (savedPolicies3 == null)
                        {
                            jObject.Add("ID", "-1");
                        }
                        else
                        {
                            jObject.Add("ID", savedPolicies3.quote_id.ToString());
                        }
                        QuoteListPage ql = new QuoteListPage();
                        ql.LoadProductsPage(jObject.ToString());
                    }
                    catch (Exception empEx)
                    {
                        DRABEVOApp.LogMessage("RootPage.NavigateTo()", empEx);
                    }

                }
                else if (menu.Title == "Quote Info")
                {
                    try
                    {
                        INavigation navigation = ((RootPage)sender).Navigation;
                        NavigationContentPage ncp = DeviceSpecificScreenNavigation.GetNavPageFromStack(base.Navigation);

                        savedPolicies savedPolicies3 = DRABEVOApp.DatabaseSavedData.GetSavedPolicy(ncp.SavedPolicyId);

                        // This guards the int cast used for the lookup below.
                        if (savedPolicies3.quote_id > Int32.MaxValue)
                        {
                            throw new Exception("policyId is larger than Int32.MaxValue: " + (savedPolicies3.quote_id).ToString());
                        }

                        SavedQuotes savedQuote = DRABEVOApp.DatabaseSavedData.GetSavedQuote((int)savedPolicies3.quote_id);                        
                        // The quote is decrypted with the login key kept on DRABEVOApp.
                        string q = Crypto.Decrypt(savedQuote.data, DRABEVOApp.LoginKey);

                        string policyControl = JsonConvert.SerializeObject(DRABEVOApp.PolicyXML[0].PolicyControl, Newtonsoft.Json.Formatting.None);

                        string html = (new Config()).GetHtml("quoteinfo");

                        List<int> agentStates = DRABEVOApp.DatabaseSavedData.GetAgentStates().Select(s => s.StateID).ToList<int>();
                        // The states offered are limited to those whose ids appear in the agent's
                        // saved state list.
                        string av_states = JsonConvert.SerializeObject(DRABEVOApp.Database.GetStates().Where(s => agentStates.Contains(s.id)).ToArray(), Newtonsoft.Json.Formatting.None);
                        
                        // The template's placeholder calls are replaced as literal text with JSON
                        // values, so the page receives the data inline.
                        html = html.Replace("GetAvailableStates()", av_states).Replace("GetSavedQuote()", q);
                        // First() throws when there is no "IN" or no "SP" name entry. The catch
                        // below logs it and no navigation happens.
                        string applicantNameInfo = JsonConvert.SerializeObject(DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "IN").First(), Newtonsoft.Json.Formatting.None);
                        string applicantInformation_sp = JsonConvert.SerializeObject(DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "SP").First(), Newtonsoft.Json.Formatting.None);
                        string html1 = html.Replace("GetApplicant()", applicantNameInfo).Replace("GetSecondApplicant()", applicantInformation_sp).Replace("GetScreenState()", "'EDIT_QUOTE'").Replace("GetPolicyControl()", policyControl).Replace("APPVERSION", DRABEVOApp.ApplicationVersion);
                        DeviceSpecificScreenNavigation.NavigateTo(new RootPage((new QuoteInfoPage(html1, savedQuote.Id, ncp.SavedPolicyId)), "Quote Info"), navigation);
                    }
                    catch (Exception empEx)
                    {
                        DRABEVOApp.LogMessage("RootPage.NavigateTo()", empEx);
                    }                   

                }
                else if (menu.Title == "Contact Us")
                {
                    try
                    {
                        // The action sheet must run on the UI thread. Exceptions inside this async
                        // lambda are not seen by the surrounding try, so it has its own catch.
                        Device.BeginInvokeOnMainThread(async () =>
                      {
                          try
                          {
                              // DRABEVOApp.ApplicationName selects which of two contact sets is
                              // offered.
                              if (DRABEVOApp.ApplicationName == "BRIVOLIO")
                              {
                                  // The choice is matched by Contains against the option text. The
                                  // phone option includes a newline character, so the match string
                                  // must include it too, and Cancel matches neither option.
                                  string choiceFromUserOption = await DisplayActionSheet("Contact Us", "Cancel", null, "Email: newbiz@insurer-one.example", "Phone: 1-800-555-0142" + (char)10 + "(1-800-555-0143)");
                                  if (choiceFromUserOption.ToString().Contains("newbiz@insurer-one.example"))
                                      Xamarin.Forms.Device.OpenUri(new Uri("mailto:newbiz@insurer-one.example"));
                                  else if (choiceFromUserOption.ToString().Contains("1-800-555-0142" + (char)10 + "(1-800-555-0143)"))
                                  {
                                      IPhoneCallTask t1 = CrossMessaging.Current.PhoneDialer;
                                      // On devices that cannot place calls, choosing the phone
                                      // option does nothing.
                                      if (t1.CanMakePhoneCall)
                                          t1.MakePhoneCall("+1-800-555-0142");
                                  }
                              }
                              else
                              {
                                  string choiceFromUserOption = await DisplayActionSheet("Contact Us", "Cancel", null, "Email: agency@insurer-two.example", "Phone: 1-800-555-0199");
                                  if (choiceFromUserOption.ToString().Contains("agency@insurer-two.example"))
                                      Xamarin.Forms.Device.OpenUri(new Uri("mailto:agency@insurer-two.example"));
                                  else if (choiceFromUserOption.ToString().Contains("1-800-555-0199"))
                                  {
                                      IPhoneCallTask task = CrossMessaging.Current.PhoneDialer;
                                      if (task.CanMakePhoneCall)
                                          task.MakePhoneCall("+1-800-555-0199");
                                  }
                              }
                          }
                          catch (Exception empEx)
                          {
                              DRABEVOApp.LogMessage("RootPage.NavigateTo() - Contact Us", empEx);
                          }
                      });
                    }
                    catch (Exception empEx)
                    {
                        DRABEVOApp.LogMessage("RootPage.NavigateTo()", empEx);
                    }
                }
                else if (menu.Title == "Review & Resume")
                {
                    // Setting MainPage here replaces the whole navigation stack, unlike the other
                    // titles, which navigate from the current page. TargetType must have a
                    // parameterless constructor and be a ContentPage.
                    RootPage npage = new RootPage((ContentPage)Activator.CreateInstance(menu.TargetType), "Review & Resume");
                    Xamarin.Forms.Application.Current.MainPage = (Page)npage;
                }                
                else if (menu.Title == "View Log")
                {
                    try
                    {
                        // The log viewer opens on the current date.
                        DateTime log_date = DateTime.Now;
                        INavigation navigation = ((RootPage)sender).Navigation;
                        DeviceSpecificScreenNavigation.NavigateTo(new RootPage((new LogViewerPage(log_date)), "Log Viewer"), navigation);
                    }
                    catch (Exception empEx)
                    {
                        DRABEVOApp.LogMessage("RootPage.NavigateTo()", empEx);
                    }
                    
                }
                else if (menu.Title == "Touch ID")
                {
                    TouchIDEnable touchID_enable_popup = new TouchIDEnable();
                    try                    
                    {
                        // The Touch ID popup is pushed through the popup plugin on the UI thread,
                        // without awaiting the push.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            PopupNavigation.Instance.PushAsync(touchID_enable_popup);
                        });                        
                    }
                    catch (Exception empEx)
                    {
                        DRABEVOApp.LogMessage("RootPage.NavigateTo()", empEx);
                    }
                }
                else if (menu.Title == "Sign Off")
                {
                    try
                    {
                        // The error and forgot-user placeholders are emptied so the login page
                        // opens with no message. Replacing MainPage discards the menu shell and
                        // its stack.
                        string html = (new Config()).GetHtml("login").Replace("%ErrorMess%", "").Replace("%ForgotUserMess%", "");

                        Xamarin.Forms.Application.Current.MainPage = (Page)(new NavigationPage(new LoginPage(html)));
                    }
                    catch (Exception empEx)
                    {
                        DRABEVOApp.LogMessage("RootPage.NavigateTo()", empEx);
                    }

                    
                }
                else
                {
                    // Any other title is treated as a question screen. TargetType must create a
                    // NavigationContentPage; otherwise the cast throws and the outer catch logs
                    // it.
                    NavigationContentPage ncp = DeviceSpecificScreenNavigation.GetNavPageFromStack(base.Navigation);
                    
                    NavigationContentPage targetNCP = (NavigationContentPage)Activator.CreateInstance(menu.TargetType);
                    if (targetNCP != null)
                    {
                        // Copying SavedPolicyId is the only way the next screen knows which saved
                        // policy it works on.
                        targetNCP.SavedPolicyId = ncp.SavedPolicyId; // carry it on during the portal interaction
                        targetNCP.ContentScreenNavigation = menu.ScreenNavigation;

                        //for state notes we need to store the product code we are currently at
                        if (DRABEVOApp.PolicyXML[0] != null)
                            DRABEVOApp.PolicyXML[0].CurrentPolicyProductCode = menu.ScreenNavigation.prod_code;

                        string html = targetNCP.GetScreenHtml("", menu.ScreenNavigation);
                        string title = menu.ScreenNavigation.description;
                        // The product name is appended only when a per-product screen is shown
                        // with several products selected. For example, two products and marketing
                        // name "Term" give "Description [Term]".
                        if (menu.ScreenNavigation.repeat_for_products == true && DRABEVOApp.SelectedProducts.Count > 1)
                            title += " [" + menu.ScreenNavigation.marketing_name + "]";                        

                        if (html != "") // passing an empty string will cause the NavigationContentPage to wait for html
                        {
                            targetNCP.HtmlPage = html;

                            // The callback is set before navigating, so the page has its HTML
                            // handler when it appears.
                            targetNCP.SetPageCallback(html);

                            //set current screen for modal
                            DRABEVOApp.CurrentScreen = menu.ScreenNavigation;
                            DeviceSpecificScreenNavigation.NavigateTo(new RootPage(targetNCP, title), Navigation);
                        }
                        else
                            Device.BeginInvokeOnMainThread(() => { DisplayAlert("Menu", "No questions for " + title + ".", "OK"); });

                    }
                }


                ((SideMenuPage)((RootPage)sender).Master).Menu.SelectedItem = null;
                // This closes the popover menu after a selection. The early null return above
                // skips it.
                this.IsPresented = false;
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("RootPage.NavigateTo()", ex);
            }
        }
    }
}
