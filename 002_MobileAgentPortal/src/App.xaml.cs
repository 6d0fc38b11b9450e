/*
 * Keeps one DRABEVOApp instance in a static field, exposes it through the static App.DRABEVOApp
 * property, and swaps the root page on request. The constructor must run before LoadPage, because
 * LoadPage reads ApplicationName from that instance. LoadPage puts either a login page or a menu
 * page, built from the "menu" HTML template with the message substituted, inside a NavigationPage.
 * Any other page value leaves MainPage unchanged. OnStart fills the shared static screenDimension
 * on the main thread through a platform IDeviceLayout service.
 */
using System;
using Xamarin.Forms;

namespace MobileAgentPortal
{
	/// <summary>
	/// Application root: builds DRABEVOApp from the injected services and switches MainPage
	/// between login and menu.
	/// </summary>
	public class App : Xamarin.Forms.Application
	{
        /// <summary>
        /// Shared, mutable dimensions object; OnStart hands it to the device layout service to
        /// fill, so code reading it before that call sees its initial values.
        /// </summary>
        public static ScreenDimension screenDimension = new ScreenDimension();
        private static DRABEVOApp gtlapp;

		/// <summary>
		/// Only "login" and "menu" change MainPage; message is used only for the menu, and isOnline
		/// is not read.
		/// </summary>
		public async void LoadPage(string page, string message, bool isOnline = true)
		{
            try
            {
                if (page == "login")
                {
                    var page1 = new LoginPage(string.Empty);
                    if(DRABEVOApp.ApplicationName == "BRIVOLIO")
                        page1.Title = "BRIVOLIO - Mobile Agent Portal - Login";
                    else
                        page1.Title = "DRABEVO - Mobile Agent Portal - Login";

                    // Only the login page gets a custom bar color and white bar text; the menu's
                    // NavigationPage keeps the default bar.
                    var loginPage = new NavigationPage(page1) {
                        BarBackgroundColor = Color.FromHex("05668D"),
                        BarTextColor = Color.White
                    };
                    MainPage = loginPage;
                }
                else if (page == "menu")
                {
                    // The menu template's %ErrorMess% placeholder carries the message into the
                    // page.
                    var html = new Config().GetHtml("menu").Replace("%ErrorMess%", message);

                    // BRIVOLIO builds hide menu entries by inserting a style attribute after the
                    // element id text, so these strings must match the menu HTML exactly.
                    if (DRABEVOApp.ApplicationName == "BRIVOLIO")
                    {
                        html = html.Replace("(Advantage Plus, New Cancer/ HAS, Medicare Supplement)", "");
                        html = html.Replace("mnuForms\"", "mnuForms\"  style=\"display:none\"  ");
                        html = html.Replace("mnuCommissions\"", "mnuCommissions\"  style=\"display:none\"  ");
                        html = html.Replace("mnuOldPortal2\"", "mnuOldPortal2\"  style=\"display:none\"  ");
                        html = html.Replace("<b>Administrative Tools</b>", "");
                        html = html.Replace("(Advantage Plus, New Cancer/HAS, Medicare Supplement)", "");
                    }

                    var page1 = new MenuPage(html);

                    var loginPage = new NavigationPage(page1);
                    MainPage = loginPage;

                }
            }
            catch(Exception ex)
            {
                throw;
            }
		}


        public static DRABEVOApp DRABEVOApp 
		{ 
			get { return App.gtlapp; }
			set { App.gtlapp = value; }
		}

        public App(ISQLite conProductConfiguration, ISQLite conSavedData, ILoginStoreService loginService, IRestService restService, IPageCallback pageCallback )
		{ 
			// Each App construction replaces the static instance, with true passed as the last
			// argument.
			App.gtlapp = new DRABEVOApp(conProductConfiguration, conSavedData, loginService, restService, pageCallback, true);
		}

		protected override void OnStart ()
		{
            // Handle when your app starts
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {

                // GetScreenDimension fills the object passed to it rather than returning one, and
                // the call is queued to the UI thread.
                DependencyService.Get<IDeviceLayout>().GetScreenDimension(screenDimension);
            });

        }

		protected override void OnSleep ()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume ()
		{
			// Handle when your app resumes

		}

	}
}
