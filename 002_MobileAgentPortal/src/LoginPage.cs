/*
 * Builds and drives the login screen of a web-view based portal app, then routes the user to the
 * next screen once sign-in succeeds. setPage fills a login HTML template and hands the markup to
 * the page callback under the key "login". When online, it can first prompt for a store update and
 * injects the login banner image. processLogin receives JSON actions posted back from that HTML
 * and either opens another page, opens a link, or starts attemptLogin. attemptLogin authenticates
 * against the REST service when online and against locally stored credentials when offline, and
 * then picks the next page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.LatestVersion;


namespace MobileAgentPortal
{
    /// <summary>
    /// ContentPage whose content is supplied as HTML by setPage, with user actions arriving through
    /// processLogin.
    /// </summary>
    public class LoginPage : ContentPage
    {
        private ISQLite _db;
        /// <summary>
        /// Filled by processLoginAsync and read by attemptLogin straight afterwards; a null value
        /// is treated as a failed login.
        /// </summary>
        private AuthResponse _authResponse = null;
        private List<QueryResponse> _queryResponse = null;
        private WebView _webView;
        /// <summary>
        /// Set by setPage only when the device is online, and read later by the openDynamicLink
        /// action.
        /// </summary>
        private List<GetBannersResponse> _getBannersResponse;

        /// <summary>
        /// An empty html string makes setPage build the default online or offline login template; a
        /// non-empty string is used as the starting markup instead.
        /// </summary>
        public LoginPage(string html)
        {
            // setPage is not awaited. The continuation runs only if that task faults and then
            // shows an error page with the innermost exception message, switching to the main
            // thread before navigating.
            setPage(html).ContinueWith(t =>
            {
                string errHtml = new Config().GetHtml("error").Replace("%ErrorMess%", t.Exception.GetBaseException().Message);
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PushAsync(new ErrorPage(errHtml));
                });
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        protected async Task setPage(string html)
        {
            // The online check is done once here and drives both template selection and the banner
            // download further down.
            bool online = await DRABEVOApp.RestService.isOnline();
            if (html == String.Empty)
            {
                if (online)
                {
                    // The store version check applies only when the application name equals this
                    // value, and only when no markup was passed in.
                    if (DRABEVOApp.ApplicationName == "BRIVOLIO")        // check app version for BRIVOLIO
                    {
                        try
                        {
                            // The flag starts as true, meaning the app is current, and is set to
                            // false when the store version is newer.
                            Boolean newVersion = true;
                            var latestVersion = await CrossLatestVersion.Current.GetLatestVersionNumber();
                            var runningVersion = CrossLatestVersion.Current.InstalledVersionNumber;

                            if (Device.RuntimePlatform == "Android")    // date values are compared for Android due to incrementing version issues
                            {
                                // Both version strings are read as eight digits: month, then day,
                                // then a four-digit year. These are rebuilt as month/day/year
                                // before parsing, and a later store date counts as newer.
                                var latestVersionDate = DateTime.Parse(latestVersion.Substring(0, 2) + "/" + latestVersion.Substring(2, 2) + "/" + latestVersion.Substring(4, 4));   // date in format MMDDYYYY - "06222022"
                                var runningVersionDate = DateTime.Parse(runningVersion.Substring(0, 2) + "/" + runningVersion.Substring(2, 2) + "/" + runningVersion.Substring(4, 4));
                                if (latestVersionDate > runningVersionDate) { newVersion = false; }
                            }
                            else if (Device.RuntimePlatform == "iOS")       // version numbers are compared for iOS
                            {
                                // System.Version needs at least two parts, so a bare number gains
                                // ".0". For example, store "5" against installed "4.9" compares
                                // 5.0 > 4.9 and triggers the update prompt.
                                if (new Version(latestVersion.Contains(".") ? latestVersion : latestVersion + ".0") > new Version(runningVersion.Contains(".") ? runningVersion : runningVersion + ".0")) { newVersion = false; }
                            }
                            else
                            {
                                // On other platforms the dots are stripped and the digits are
                                // compared as one number. For example, "1.10" against "1.9"
                                // becomes 110 > 19.
                                latestVersion = latestVersion.Replace(".", "");
                                runningVersion = runningVersion.Replace(".", "");
                                if (Convert.ToDouble(latestVersion) > Convert.ToDouble(runningVersion)) { newVersion = false; }
                            }
                            // After the alert the store page is opened. Loading the login page
                            // then continues whether or not the user updates.
                            if (!newVersion)
                            {
                                string alertMessage = "You must update to the latest version to continue using the E-App.  Please click “Ok” to continue with the update.";
                                await DisplayAlert("New Version", alertMessage, "OK");
                                await CrossLatestVersion.Current.OpenAppInStore();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // The error and forgot-username placeholders are blanked so that a fresh login
                    // page shows no messages.
                    html = new Config().GetHtml("login").Replace("%ErrorMess%", "").Replace("%ForgotUserMess%", "");
                }
                else
                {
                    html = new Config().GetHtml("login_offline").Replace("%ErrorMess%", "");
                }
            }

            // These HTML comment markers in the template are replaced with inline style attributes
            // for the help button and the first-time-user element.
            html = html.Replace("<!--AgentHelpButtonStyle-->", "style=\"background-color:white;width:115px;height:24px\"");
            html = html.Replace("<!--FirstTimeUserStyle-->", "style=\"width:100%; font-size:14px; \"");

            if (online)     // update banners
            {
                var bannerResponse = await DRABEVOApp.RestService.GetBannerImagesAsync(DRABEVOApp.ApplicationName == "BRIVOLIO" ? "20" : "01");
                _getBannersResponse = bannerResponse.ToList();
                DRABEVOApp.GetBanners = _getBannersResponse;    //update global banners
                // Takes the first banner whose image_type contains "login", ignoring case. If no
                // banner matches, the [dynamicImage] placeholder is left for the header step
                // below.
                byte[] dynamicImage = _getBannersResponse.Where(b => b.image_type.ToLower().Contains("login")).Select(b => b.file_image).FirstOrDefault();
                if (dynamicImage != null)
                {
                    // The image bytes are embedded as a base64 PNG data URI, so the web view needs
                    // no separate image request.
                    string imageBase64 = Convert.ToBase64String(dynamicImage, 0, dynamicImage.Length);
                    html = html.Replace("[dynamicImage]", "data:image/png;base64," + imageBase64);
                }
            }
            // After the banner, which takes [dynamicImage] first; the header fills what is left.
            html = DRABEVOApp.SetLogoImageInHeader(html);
            // Hands the finished markup to the shared callback tagged "login"; actions posted from
            // that page come back through processLogin.
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "login");
        }

        /// <summary>
        /// Stores the service's answer in _authResponse instead of returning it. The caller must
        /// await this and then read the field.
        /// </summary>
        protected async Task processLoginAsync(string username, string pw)
        {
            _authResponse = await DRABEVOApp.RestService.processLoginAsync(username, pw);
        }

        /// <summary>
        /// Entry point for messages from the login HTML. The data must be a JSON object, and its
        /// "action" value selects the branch. A missing action becomes an empty string, which falls
        /// through to the default branch and throws.
        /// </summary>
        public async void processLogin(string data)
        {
            var nav = Navigation;

            JObject json = JObject.Parse(data);

            string action = string.Empty;
            if (json["action"] != null)
                action = (string)json["action"];

            string html = string.Empty;

            switch (action)
            {
                case "Register":
                    // Each form template has its field placeholders blanked so the target page
                    // opens empty.
                    html = new Config().GetHtml("register").Replace("%FirstName%", "").Replace("%LastName%", "")
                                .Replace("%AgentNumber%", "").Replace("%L4SSN%", "").Replace("%DOB%", "").Replace("%ErrorMess%", "");
                    DeviceSpecificScreenNavigation.NavigateTo(new RegisterPage(html), nav);
                    break;

                case "ChangePW":
                    html = new Config().GetHtml("changePW").Replace("%AgentNumber%", "").Replace("%L4SSN%", "").Replace("%DOB%", "").Replace("%ErrorMess%", "");
                    DeviceSpecificScreenNavigation.NavigateTo(new ChangePWPage(html), nav);
                    break;

                case "ForgotUsername":
                    html = new Config().GetHtml("ForgotUsername").Replace("%FirstName%", "").Replace("%LastName%", "")
                                .Replace("%AgentNumber%", "").Replace("%L4SSN%", "").Replace("%DOB%", "").Replace("%ErrorMess%", "");
                    DeviceSpecificScreenNavigation.NavigateTo(new ForgotUsername(html), nav);
                    break;

                case "ForgotAgentCode":
                    // Rewrites the template's callingpage value to 'login' so the opened page
                    // knows it was reached from the login screen.
                    html = new Config().GetHtml("ForgotAgentCode").Replace("%ErrorMess%", "").Replace("callingpage = 'ForgotAgentCode'", "callingpage = 'login'");
                    DeviceSpecificScreenNavigation.NavigateTo(new ForgotAgentCode(html), nav);
                    break;

                case "openDynamicLink":
                    // Uses the same "login" banner match as setPage. The link is opened only when
                    // it exists and is not a bare "#".
                    string dynamicLink = _getBannersResponse.Where(b => b.image_type.ToLower().Contains("login")).Select(b => b.image_link).FirstOrDefault();
                    if (dynamicLink != null && dynamicLink != "#")
                    {
                        Device.OpenUri(new Uri(dynamicLink));
                    }
                    break;

                case "openAgentHelp":
                    string helpLink = "http://agentportal.example/Agent-Help.html";
                    // The help link depends on the application name, in the same way as the
                    // version check.
                    if (DRABEVOApp.ApplicationName == "BRIVOLIO")
                    {
                        helpLink = "https://insurer.example/e-app-agent-help/";
                    }
                    Device.OpenUri(new Uri(helpLink));
                    break;

                case "openDrateVio":
                    Device.OpenUri(new Uri("https://eapp.insurer.example/Doc/State%20Footprint.pdf"));
                    break;

                case "LogIn":
                    // The "agent" and "password" fields are read from the posted JSON.
                    // attemptLogin is async void, so this call does not wait for the login to
                    // finish.
                    string agent = (string)json["agent"];
                    string pw = (string)json["password"];
                    attemptLogin(agent, pw, nav);
                    break;

                case "LogEvent":
                    DRABEVOApp.LogMessage("LoginPage.processCallback() - " + json.ToString());
                    break;

                // These actions are accepted and deliberately do nothing, which keeps them out of
                // the throwing default branch.
                case "RegisterUser":
                case "TouchID":
                    break;

                default:
                    throw new Exception("Unexpected value for action: " + action);
            }
        }

        private void GetCredentials()
        {
            var nav = Navigation;

            // Uses the stored user name and its saved password to run the same login path as a
            // submitted form.
            string agent = DRABEVOApp.LoginService.GetUserName();
            string pw = DRABEVOApp.LoginService.GetPassword(agent);
            attemptLogin(agent, pw, nav);
        }

        /// <summary>
        /// Online, this authenticates against the server and navigates from inside that branch,
        /// then returns. Offline, it only checks local data and sets html to an error message, or
        /// leaves it empty on success. The code after the if/else chain then navigates based on
        /// that value.
        /// </summary>
        private async void attemptLogin(string agent, string pw, INavigation nav)
        {
            string html = string.Empty;

            bool online = await DRABEVOApp.RestService.isOnline();   //check availability of network
            // This is checked even when online, but only the offline branch uses it.
            bool data_available = await DRABEVOApp.LoginService.LoginExistsAsync();  //online and offline: check db for data

            if (online)
            {
                try
                {
                    _ = DRABEVOApp.DatabaseSavedData;
                    DRABEVODatabase db = DRABEVOApp.Database;

                    await processLoginAsync(agent, pw);

                    // A null response is shown as a wrong username or password, the same as an
                    // unsuccessful response further down.
                    if (_authResponse == null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            html = new Config().GetHtml("login").Replace("%ErrorMess%",
                                "<span style='color:red'>ERROR: The username or password you entered is incorrect. " +
                                "Click <a href='#' onclick='ForgotUsername();'>Forgot Username</a> to retrieve your username or " +
                                "<a href='#' onclick='ChangePW();'>Forgot Password</a> to create a new password. " +
                                "For first time users, click <a href='#' onclick='Register();'>Sign Up Now</a>.</span>").Replace("%ForgotUserMess%", "");
                            // Navigation is posted to the main thread because this method runs
                            // after awaited network calls.
                            DeviceSpecificScreenNavigation.NavigateTo(new LoginPage(html), nav);
                        });
                    }
                    else if (_authResponse.Success)
                    {
                        // save off agent most recently used - the login code can come from the Speed Quote page
                        DRABEVOApp.Agent = _authResponse.AgentCode;
                        DRABEVOApp.ADUser = agent;

                        DRABEVOApp.AgentInfo = _authResponse;
                        // Saves the states and categories returned by the server into the local
                        // database before any next page is chosen.
                        db.updateStatesandCategores(_authResponse.AgentStates, _authResponse.AgentCategories);

                        DateTime dtLastSync = DRABEVOApp.LoginService.GetLastSyncDate();
                        DateTime dtLastVersionRelease = DRABEVOApp.LoginService.GetLastVersionReleaseDate();
                        // On the first login no release date is stored yet, so the server's date
                        // is saved. The Download comparison below then compares equal dates and
                        // does not fire.
                        if (dtLastVersionRelease == DateTime.MinValue)
                        {
                            dtLastVersionRelease = _authResponse.LastReleaseDate;
                            DRABEVOApp.LoginService.SaveLastVersionReleaseDate(dtLastVersionRelease);
                        }

                        string image_file;
                        image_file = String.Empty;

                        DRABEVOApp.LoginService.SaveLogin(_authResponse.AgentCode, pw, _authResponse.SessionKey, image_file, agent, _authResponse.DisplayName);

                        // The sync date is read again after SaveLogin, so the Sync comparison uses
                        // the value stored after the save.
                        dtLastSync = DRABEVOApp.LoginService.GetLastSyncDate();

                        // The next page is chosen in order of priority. A newer release goes to
                        // Download, then newer server data goes to Sync, then missing agent
                        // preference states go to AgentPreferences. If none of these apply, the
                        // user reaches the main menu.
                        if (dtLastVersionRelease < _authResponse.LastReleaseDate)
                        {
                            html = new Config().GetHtml("Download");
                            DeviceSpecificScreenNavigation.NavigateTo(new DownloadPage(html), nav);
                        }
                        else if (dtLastSync < _authResponse.LastUpdateDate)
                        {
                            html = new Config().GetHtml("Sync");
                            DeviceSpecificScreenNavigation.NavigateTo(new SyncPage(html), nav);
                        }
                        else if (!DRABEVOApp.DatabaseSavedData.hasAgentPreferenceStates())
                        {
                            html = new Config().GetHtml("AgentPreferences");
                            DeviceSpecificScreenNavigation.NavigateTo(new AgentPreferencesPage(html), nav);
                        }
                        else
                        {
                            RootPage rootp = new RootPage(new MenuPage(), "Mobile Agent Portal - Main Menu");
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DeviceSpecificScreenNavigation.NavigateTo(rootp, nav);
                            });
                        }
                    }
                    else
                    {
                        string html_login = string.Empty;
                        html_login = new Config().GetHtml("login").Replace("%ErrorMess%",
                            "<span style='color:red'>ERROR: The username or password you entered is incorrect. " +
                            "Click <a href='#' onclick='ForgotUsername();'>Forgot Username</a> to retrieve your username or " +
                            "<a href='#' onclick='ChangePW();'>Forgot Password</a> to create a new password. " +
                            "For first time users, click <a href='#' onclick='Register();'>Sign Up Now</a>.</span>").Replace("%ForgotUserMess%", "");
                        LoginPage lp = new LoginPage(html_login);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DeviceSpecificScreenNavigation.NavigateTo(lp, nav);
                        });
                    }
                    db = null;
                }
                catch (Exception ex)
                {
                    // Any exception in the online path, including network or database failures,
                    // ends on the error page with the exception message.
                    html = new Config().GetHtml("error").Replace("%ErrorMess%", ex.Message);
                    ErrorPage ep = new ErrorPage(html);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushAsync(ep);
                    });
                }
                // Returning here keeps the online path away from the offline menu and message
                // handling below.
                return;
            }
            else if (data_available)
            {
                string username = DRABEVOApp.LoginService.GetUserName().ToUpper();

                // Stored credentials are looked up by the upper-cased agent name, so the name
                // typed at login matches without regard to case.
                string data_pw = DRABEVOApp.LoginService.GetPassword(agent.ToUpper());

                DRABEVOApp.Agent = DRABEVOApp.LoginService.GetStoredAgentCode(agent);

                DRABEVOApp.ADUser = agent;

                // verify - does input match local credentials?
                if (pw == data_pw)
                {
                    // Offline access expires 90 days after the last stored login. For example, a
                    // last login 100 days ago is earlier than now minus 90 days, so the offline
                    // message is shown.
                    DateTime dt1 = DRABEVOApp.LoginService.GetLastLogin(agent.ToUpper());
                    DateTime dt2 = DateTime.Now.AddDays(-90);
                    if (dt1 < dt2)
                    {
                        html = "Device is in OFFLINE mode and has been offline more than 90 days.  Please login again when you are back online.";
                    }
                    else
                    {
                        html = string.Empty;
                    }
                }
                // if doesn't match - error
                else 
                {
                    // A wrong password and a missing saved password give the same message, so the
                    // user is not told which one occurred.
                    html = "Device is in OFFLINE mode: Your credentials either do not match the saved values or there are no saved values. Please login again when you are back online.";
                }
            }
            else
            {
                html = "Device is in OFFLINE mode: Your credentials either do not match the saved values or there are no saved values. Please login again when you are back online.";
            }

            // An empty html here means the offline credentials passed, so the menu is built
            // locally instead of through the online routing.
            if (html == string.Empty)
            {
                string html_x = "";

                html_x = new Config().GetHtml("menu");

                if (DRABEVOApp.ApplicationName == "BRIVOLIO")
                {
                    // Each replacement matches the id together with its closing quote and inserts
                    // a display:none style after it. Because of the quote, "mnuOldPortal\"" does
                    // not also match "mnuOldPortal2".
                    html_x = html_x.Replace("mnuOldPortal\"", "mnuOldPortal\"  style=\"display:none\"  ");
                    html_x = html_x.Replace("mnuForms\"", "mnuForms\"  style=\"display:none\"  ");
                    html_x = html_x.Replace("mnuCommissions\"", "mnuCommissions\"  style=\"display:none\"  ");
                    html_x = html_x.Replace("mnuOldPortal2\"", "mnuOldPortal2\"  style=\"display:none\"  ");
                    html_x = html_x.Replace("<b>Administrative Tools</b>", "");
                    html_x = html_x.Replace("(Advantage Plus, New Cancer/HAS, Medicare Supplement)", "");
                }
                // Global agents lose the quote, review, commissions and old portal items. All
                // other agents lose only the quote-only item.
                if (DRABEVOApp.IsGlobalAgent()) // hide certain features for Global agent
                {
                    html_x = html_x.Replace("mnuOldPortal\"", "mnuOldPortal\"  style=\"display:none\"  ");
                    html_x = html_x.Replace("mnuQuote\"", "mnuQuote\"  style=\"display:none\"  ");
                    html_x = html_x.Replace("mnuReview\"", "mnuReview\"  style=\"display:none\"  ");
                    html_x = html_x.Replace("mnuCommissions\"", "mnuCommissions\"  style=\"display:none\"  ");
                }
                else
                {
                    html_x = html_x.Replace("mnuQuoteOnly\"", "mnuQuoteOnly\"  style=\"display:none\"  ");
                }

                MenuPage menup = new MenuPage(html_x);
                DeviceSpecificScreenNavigation.NavigateTo(menup, nav);
            }
            else
            {
                string html_y = string.Empty;

                if (online)
                {
                    // The stored message fills the login template's error placeholder, so the user
                    // sees why offline login failed.
                    html_y = new Config().GetHtml("login").Replace("%ErrorMess%", html).Replace("%ForgotUserMess%", "");
                }
                else
                {
                    html_y = new Config().GetHtml("login_offline").Replace("%ErrorMess%", html);
                }
                LoginPage loginp = new LoginPage(html_y);
                DeviceSpecificScreenNavigation.NavigateTo(loginp, nav);
            }
        }
    }
}
