/*
 * Builds the side-menu entries each time a MenuListData is created, from fixed entries, the app's
 * screen-navigation state and the signed-in agent's code. Fixed entries come first. Quote Info and
 * Products follow when navigation screens exist or the products page is showing. Next comes one
 * entry per completed screen, then an optional log viewer entry, with Sign Off last. GetTargetType
 * maps a screen's html_file to the page type opened for it, and MenuItem holds the values the menu
 * cells bind to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileAgentPortal;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    /// <summary>
    /// One menu row: title and icon for display, the page type to open, the navigation screen it
    /// stands for if any, and whether the row can be selected.
    /// </summary>
    public class MenuItem
    {
        public string Title { get; set; }

        public string IconSource { get; set; }

        public Type TargetType { get; set; }
        public Screen_Navigation ScreenNavigation { get; set; }
        public bool IsEnabled { get; set; }
    }
    public class MenuListData : List<MenuItem>
    {
        public MenuListData()
        {
            Add(new MenuItem() { Title = "Contact Us", IconSource = "menu_contactus.png", IsEnabled = true });
            Add(new MenuItem()
            {
                Title = "Agent Preferences",
                TargetType = typeof(AgentPreferencesPage),
                IsEnabled = true
            });
            Add(new MenuItem() { Title = "Main Menu", IconSource = "menu_home.png", TargetType = typeof(MenuPage), IsEnabled = true });
            var nav = new NavigationPage();
            var currPage = "";
            // Reads the type name of the page on top of the detail navigation stack; any failed
            // cast or null along the chain is swallowed and leaves currPage empty.
            try
            {
                currPage = ((NavigationPage)((RootPage)Application.Current.MainPage).Detail).CurrentPage.ToString();
            }
            catch
            {
            }
            // Quote Info and Products appear once any navigation screen exists, or while the
            // products page is current even when there are none.
            if (DRABEVOApp.ScreensNavigation.Count > 0 || currPage == "MobileAgentPortal.ProductsPage")
            {
                Add(new MenuItem() { Title = "Quote Info", TargetType = typeof(QuoteInfoPage), IsEnabled = true });
                Add(new MenuItem() { Title = "Products", TargetType = typeof(ProductsPage), IsEnabled = true });
            }
            foreach (var screen in DRABEVOApp.ScreensNavigation)
            {
                // Screens with an empty html_file never get a menu row.
                if (screen.html_file != "")
                {
                    var screenDescription = (string)screen.description;
                    var repeat = (bool?)screen.repeat_for_products;
                    // A null repeat_for_products counts as false; when it is true and two or more
                    // products are selected, a description of Bank with marketing name Plan A
                    // becomes "Bank [Plan A]".
                    if (repeat != null && (bool)repeat == true && DRABEVOApp.SelectedProducts.Count > 1)
                    {
                        screenDescription = screenDescription + " [" + (string)screen.marketing_name + "]";
                    }
                    // Only completed screens are listed, so IsEnabled is true for every screen row
                    // added here.
                    if (screen.screenCompleted)
                    {
                        Add(new MenuItem() { Title = screenDescription, TargetType = GetTargetType(screen), ScreenNavigation = screen, IsEnabled = (screen.screenCompleted ? true : false) });
                    }
                }
            }
            if (ShowLogMenu())
            {
                Add(new MenuItem() { Title = "View Log", TargetType = typeof(LogViewerPage), IsEnabled = true });
            }

            Add(new MenuItem() { Title = "Sign Off", IconSource = "signoff.png", TargetType = typeof(LoginPage), IsEnabled = true });
        }

        /// <summary>
        /// Returns null for any html_file not listed, so such a row carries no target page type.
        /// </summary>
        private Type GetTargetType(Screen_Navigation screen)
        {
            switch (screen.html_file)
            {
                case "personalInfo":
                    {
                        return typeof(PersonalInfoPage);
                    }
                case "Underwriting":
                    {
                        return typeof(UnderwritingPage);
                    }
                case "authorizationPage":
                    {
                        return typeof(AuthorizationPage);
                    }
                case "bankPage":
                    {
                        return typeof(BankPage);
                    }
                case "replacementPage":
                    {
                        return typeof(ReplacementPage);
                    }
                case "OOCPage":
                    {
                        return typeof(OOCPage);
                    }
                case "deliveryConsentPage":
                    {
                        return typeof(DeliveryConsentPage);
                    }
                case "electronicConsentPage":
                    {
                        return typeof(ElectronicConsentPage);
                    }
                case "submissionPage":
                    {
                        return typeof(SubmissionPage);
                    }
                case "disclosurePage":
                    {
                        return typeof(DisclosurePage);
                    }
                case "LANDEZOMembership":
                    {
                        return typeof(LANDEZOMembershipPage);
                    }
                case "AppticalPage":
                    {
                        return typeof(AppticalPage);
                    }
                case "AMLPage":
                    {
                        return typeof(AMLPage);
                    }
                case "Confirmation":
                    {
                        return typeof(Confirmation);
                    }
                case "verificationReminderPage":
                    {
                        return typeof(VerificationReminderPage);
                    }
                default:
                    {
                        return null;
                    }
            }
        }
        /// <summary>
        /// True when agent info exists and the upper-cased agent code contains either fixed prefix,
        /// or appears anywhere within the upper-cased comma-separated list.
        /// </summary>
        private bool ShowLogMenu(){
            var adminAgents = "011a1p11,011mp200, 011prt00";
            adminAgents = adminAgents.ToUpper();
            if(DRABEVOApp.AgentInfo != null && (DRABEVOApp.AgentInfo.AgentCode.ToUpper().Contains("011IPAD") || DRABEVOApp.AgentInfo.AgentCode.ToUpper().Contains("011MOD") || adminAgents.Contains(DRABEVOApp.AgentInfo.AgentCode.ToUpper()))){
                return true;
            }
            return false;
        }
    }
}
