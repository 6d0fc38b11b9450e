/*
 * Holds application-wide static state and helpers for the pages. The constructor copies the
 * injected connections and services into static fields, and the Database properties, PageCallback,
 * RestService and LoginService read those fields, so an instance must be built before they are
 * used. Several collection properties create their lists on first read. When
 * Queries.isSqliteContext is false, some of them hand out a new empty list on each read and ignore
 * writes. LoadPage replaces the application's main page, SetLogoImageInHeader fills logo, width,
 * banner and image placeholders in page HTML by platform, idiom and application name, and the
 * LogMessage overloads all end in one that writes a LoggerMsg through the dependency service.
 */
using MobileAgentPortal.Enums;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Auth;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public class DRABEVOApp
    {
        public static string QueryLog = string.Empty;
        public static Dictionary<string, object> GlobalCachedData = new Dictionary<string, object>();
        /// <summary>
        /// Created on first read of Database and DatabaseSavedData and then reused.
        /// </summary>
        private static DRABEVODatabase database;
        private static DRABEVODatabase databaseSavedData;
        public const string XMLNameInfoName = "NameInfoName";
        public const string XMLPaymentInfoPayment = "PaymentInfoPayment";
        public const string XMLReplacementForm = "PoliciesPolicyReplacementForm";
        public const string XMLAuthorization = "PoliciesPolicyAuthorization";
        public const string XMLPolicyControl = "PolicyControl";
        public const string XMLDisclosure = "PoliciesPolicyDisclosure";
        public const string XMLPortalOutput = "PortalOutput";
        public const string XMLAddressInfoAddress = "AddressInfoAddress";
        private static bool _showLastPage = false;

        private static List<PortalOutputPolicy> policyXML;
        private static List<products> _selectedProducts;
        private static HealthQuestion[] hlthQuest;

        /// <summary>
        /// In a SQLite context the same lazily created list is returned every time, so items added
        /// to it persist. Otherwise each read returns a fresh empty list, additions are lost, and
        /// the setter does nothing.
        /// </summary>
        public static List<products> SelectedProducts
        {
            get
            {
                if (Queries.isSqliteContext)
                {
                    if (_selectedProducts == null)
                        _selectedProducts = new List<products>();

                    return _selectedProducts;
                }
                else
                    return new List<products>();
            }

            set
            {
                if (Queries.isSqliteContext)
                    _selectedProducts = value;
            }
        }

        /// <summary>
        /// Opened lazily on first use with the connection passed to the constructor; reading this
        /// before a DRABEVOApp has been constructed passes a null connection.
        /// </summary>
        public static DRABEVODatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new DRABEVODatabase(_con);
                }
                return database;
            }
        }

        /// <summary>
        /// Same pattern as Database, using the saved-data connection. Once the instance exists, a
        /// later change to ConSaveData does not affect it.
        /// </summary>
        public static DRABEVODatabase DatabaseSavedData
        {
            get
            {
                if (databaseSavedData == null)
                {
                    databaseSavedData = new DRABEVODatabase(_conSaveData);
                }
                return databaseSavedData;
            }
        }

        /// <summary>
        /// Filled by the constructor; ConSaveData can also replace the saved-data connection
        /// afterwards.
        /// </summary>
        static ISQLite _con;
        static ISQLite _conSaveData;
        static IPageCallback _pageCallback;
        public static IPageCallback PageCallback { get { return _pageCallback; } }

        private static ILoginStoreService _loginService;
        private static IRestService _restService;
        public static ILoginStoreService LoginService { get { return _loginService; } set { _loginService = value; } }
        public static IRestService RestService { get { return _restService; } set { _restService = value; } }
        public static string LoginKey = "";
        public static bool IsOnlineDuringSubmission = false;
        public static List<Account> LoginStore = null;

        /// <summary>
        /// Every argument lands in a static field, so building a second instance swaps the services
        /// for the whole application. Queries.isSqliteContext is global too and governs the
        /// collection properties here.
        /// </summary>
        public DRABEVOApp(
            ISQLite conProductConfiguration,
            ISQLite conSavedData,
            ILoginStoreService loginService,
            IRestService restService,
            IPageCallback pageCallback,
            bool isSqliteContext
            )
        {
            _con = conProductConfiguration;
            _conSaveData = conSavedData;
            _loginService = loginService;
            _restService = restService;
            _pageCallback = pageCallback;
            Queries.isSqliteContext = isSqliteContext;
        }

        /// <summary>
        /// Only "login" and "menu" do anything, and any other page value leaves the screen as it
        /// is. The message text is used only for the menu.
        /// </summary>
        public async void LoadPage(string page, string message, bool isOnline = true)
        {
            if (page == "login")
            {
                // The login page is created with empty HTML here.
                LoginPage login = new LoginPage(string.Empty);
                login.Title = "DRABEVO - Mobile Agent Portal - Login";

                // Wrapping in a NavigationPage gives later NavigateTo calls a stack to push onto,
                // and replacing MainPage discards any earlier history.
                Application.Current.MainPage = new NavigationPage(login)
                {
                    BarBackgroundColor = Color.FromHex("05668D"),
                    BarTextColor = Color.White
                };
            }
            if (page == "menu")
            {
                // The caller's message fills the %ErrorMess% slot of the menu HTML.
                string pageInHTML = new Config().GetHtml("menu").Replace("%ErrorMess%", message);

                // For the BRIVOLIO brand, a style attribute is inserted after the closing quote of each
                // menu id so those entries render hidden. A Replace that finds no match leaves the
                // HTML unchanged.
                if (DRABEVOApp.ApplicationName == "BRIVOLIO")
                {
                    pageInHTML = pageInHTML.Replace(@"mnuForms""", @"mnuForms""  style=""display:none""  ");
                    pageInHTML = pageInHTML.Replace(@"mnuCommissions""", @"mnuCommissions""  style=""display:none""  ");
                    pageInHTML = pageInHTML.Replace(@"mnuOldPortal2""", @"mnuOldPortal2""  style=""display:none""  ");
                    // These two Replace calls delete the heading and the product list text
                    // outright rather than hiding them.
                    pageInHTML = pageInHTML.Replace("<b>Administrative Tools</b>", "");
                    pageInHTML = pageInHTML.Replace("(Advantage Plus, New Cancer/HAS, Medicare Supplement)", "");
                }

   
                MenuPage menuPage = new MenuPage(pageInHTML);
                Application.Current.MainPage = new NavigationPage(menuPage);
            }
        }

        public static ISQLite ConSaveData
        {
            get { return _conSaveData; }
            set { _conSaveData = value; }
        }

        /// <summary>
        /// Reads follow the same rule as SelectedProducts: the stored list is returned in a SQLite
        /// context, and a new empty list otherwise.
        /// </summary>
        public static List<PortalOutputPolicy> PolicyXML
        {
            get
            {
                if (Queries.isSqliteContext)
                {
                    if (policyXML == null)
                        policyXML = new List<PortalOutputPolicy>();

                    return policyXML;
                }
                else
                    return new List<PortalOutputPolicy>();
            }

            set
            {
            }
        }

        static AuthResponse _AgentInfo;
        public static AuthResponse AgentInfo { get { return _AgentInfo; } set { _AgentInfo = value; } }

        private static string _agent = null;
        private static string _aduser = null;

        /// <summary>
        /// Agent decides which branch fills [dynamicImage] in SetLogoImageInHeader.
        /// </summary>
        public static string Agent { get { return _agent; } set { _agent = value; } }
        public static string ADUser { get { return _aduser; } set { _aduser = value; } }

        public static MobileAgentPortal.Enums.deviceType DeviceType { get { return _deviceType; } set { _deviceType = value; } }
        public static HealthQuestion[] HealthQuest { get { return hlthQuest; } set { hlthQuest = value; } }

        private static List<Screen_Navigation> screensNavigation;
        /// <summary>
        /// When nothing has been set, each read returns a new empty list without storing it, so
        /// additions made before a successful set are lost. The setter stores only in a SQLite
        /// context.
        /// </summary>
        public static List<Screen_Navigation> ScreensNavigation
        {
            get
            {
                if (screensNavigation == null)
                    return new List<Screen_Navigation>();
                else return screensNavigation;
            }
            set
            {
                if (Queries.isSqliteContext)
                    screensNavigation = value;
            }
        }

        private static Screen_Navigation currentScreen;
        public static Screen_Navigation CurrentScreen { get { return currentScreen; } set { currentScreen = value; } }
        private static MobileAgentPortal.Enums.deviceType _deviceType;
        private static PortalOutputPolicyReplacementForm replacementForm;
        private static List<PortalOutputPoliciesPolicy> portalPolicies;
        public static string JSCalls = string.Empty;

        public static PortalOutputPolicyReplacementForm ReplacementForm
        {
            get
            { return replacementForm; }
            set { replacementForm = value; }
        }

        /// <summary>
        /// Unlike ScreensNavigation, the list is created and stored on first read in any context,
        /// so additions persist.
        /// </summary>
        public static List<PortalOutputPoliciesPolicy> PortalPolicies
        {
            get
            {
                if (portalPolicies == null)
                {
                    portalPolicies = new List<PortalOutputPoliciesPolicy>();
                }
                return portalPolicies;
            }
            set { portalPolicies = value; }
        }

        private static List<GetBannersResponse> getBanners;
        public static List<GetBannersResponse> GetBanners
        {
            get
            {
                if (getBanners == null)
                {
                    getBanners = new List<GetBannersResponse>();
                }
                return getBanners;
            }
            set { getBanners = value; }
        }

        public static string clientName = string.Empty;
        public static double TotalExecutionTimeInMilliSeconds = 0;
        public static double NumberOfGetBenAmtCalls = 0;

        public static bool ShowLastPage
        {
            get { return _showLastPage; }
            set { _showLastPage = value; }
        }

        private static string _applicationName = "";
        /// <summary>
        /// The value "BRIVOLIO" switches branding in ChangePWPage, LoadPage and
        /// SetLogoImageInHeader. The empty default keeps the DRABEVO markup.
        /// </summary>
        public static string ApplicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        private static string _applicationVersion = "";
        public static string ApplicationVersion
        {
            get { return _applicationVersion; }
            set { _applicationVersion = value; }
        }

        private static Dictionary<string, List<PCOMP_GWCMPAUX>> _benefitsListByProduct;
        private static Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> _childBenefits;
        /// <summary>
        /// Setting null is allowed, and the next read then replaces it with a new empty dictionary.
        /// </summary>
        public static Dictionary<string, List<PCOMP_GWCMPAUX>> BenefitsListByProduct
        {
            get
            {
                if (_benefitsListByProduct == null)
                    _benefitsListByProduct = new Dictionary<string, List<PCOMP_GWCMPAUX>>();

                return _benefitsListByProduct;
            }
            set { _benefitsListByProduct = value; }
        }

        public static Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> ChildBenefits
        {
            get
            {
                if (_childBenefits == null)
                    _childBenefits = new Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>>();

                return _childBenefits;
            }
            set { _childBenefits = value; }
        }

        public static ScreenDimension screenDim;
        private static List<JObject> benefitslist;
        /// <summary>
        /// Created and stored on first read in any context, but assignments are kept only in a
        /// SQLite context.
        /// </summary>
        public static List<JObject> BenefitsList
        {
            get
            {
                if (benefitslist == null)
                {
                    benefitslist = new List<JObject>();
                }
                return benefitslist;
            }
            set
            {
                if (Queries.isSqliteContext)
                    benefitslist = value;
            }
        }

        /// <summary>
        /// Compares upper-cased values, so case does not matter. For example, a stored code
        /// "011test5" or an ADUser of "quotedemo" returns true.
        /// </summary>
        public static bool IsGlobalAgent()
        {
            string sAgentInArray = LoginService.GetStoredAgentCode(ADUser);
            var IsGlobal = false;
            if (sAgentInArray.ToUpper() == "011TEST5" || sAgentInArray.ToUpper() == "011TEST6" || ADUser.ToUpper() == "QUOTEDEMO" || ADUser.ToUpper() == "DEMOUSER2019")
            {
                IsGlobal = true;
            }
            return IsGlobal;
        }


        /// <summary>
        /// Every Replace matches exact text, and placeholders that are absent are simply left
        /// alone. The branch taken depends on ApplicationName, Device.RuntimePlatform and
        /// Device.Idiom.
        /// </summary>
        public static string SetLogoImageInHeader(string html)
        {
            try
            {
                // The logo width is the screen width minus a margin. For example, 375 wide gives
                // "365px" on iOS or Android and "335px" on UWP.
                int margin = 10;               
                if (Device.RuntimePlatform == "UWP")
                {
                    margin = 40;
                }
                string logoWidthDynamic;
                var value = App.screenDimension.Width - margin;
                logoWidthDynamic = value.ToString() + "px";

                // This rebranding runs before the per-platform block, so the later replacements
                // apply to markup that already carries BRIVOLIO class names.
                if (ApplicationName == "BRIVOLIO" && Device.RuntimePlatform != "UWP")
                {
                    html = html.Replace("DRABEVOStyle", "BRIVOLIOStyle");
                    html = html.Replace(@"DRABEVOLogoHeader""", @"DRABEVOLogoHeader"" style=""display:none""  ");
                    html = html.Replace(@"mnuOldPortal""", @"mnuOldPortal""  style=""display:none""  ");
                    html = html.Replace(@"mnuOldPortal2""", @"mnuOldPortal2""  style=""display:none""  ");
                    html = html.Replace("drabevo-invite-btn", "brivolio-invite-btn");
                    html = html.Replace("gtlink-btn", "unlink-btn");
                    html = html.Replace("<b>Administrative Tools</b>", "");
                    html = html.Replace("(Advantage Plus, New Cancer/HAS, Medicare Supplement)", "");
                    // This swaps every "60%" in the HTML, not just one element's width.
                    html = html.Replace("60%", "80%");
                }

                /// iOS MenuPage
                if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "UWP")
                {
                    if (ApplicationName == "BRIVOLIO")
                    {
                        // The phone and non-phone branches do the same replacements, except that
                        // the non-phone UWP path also swaps gtlink-btn.
                        if (Device.Idiom == TargetIdiom.Phone)
                        {
                            if (Device.RuntimePlatform == "UWP")
                            {
                                html = html.Replace("[logoImgSrc]", @"images/BRIVOLIO Red Blue Logo UWP.png");
                                // On UWP, [logoWidth] is filled with "-40px" first, so the
                                // dynamic-width Replace after this block finds nothing left to
                                // replace.
                                html = html.Replace("[logoWidth]", "-40px");
                                html = html.Replace("[logoImgSrc_small]", @"images/BRIVOLIO Red Blue Logo Doc.png");
                            }
                            else
                            {
                                html = html.Replace("[logoImgSrc]", @"images/BRIVOLIO Red Blue Logo Mobile.png");
                                // Outside UWP, the header class is swapped to the centered
                                // variant.
                                html = html.Replace(@"class=""logoHeaderDisplayByMobileDevice""", @"class=""logoHeaderDisplayCentered""");
                                html = html.Replace("[logoImgSrc_small]", @"images/BRIVOLIO Red Blue Logo small.png");
                            }
                            html = html.Replace("[logoWidth]", logoWidthDynamic);
                            html = html.Replace("[bannerImgSrc]", @"images/aunlogin-banner.png");
                            // Turns parent-relative image paths into paths relative to the page.
                            html = html.Replace("../images", "images"); /// fixed images source
                                                                        //brivolio-quote-btn
                            html = html.Replace("quote-new-btn.png", "unlquote-new-btn.png");
                            // Form rows that were hidden are switched to display inline.
                            html = html.Replace(@"class=""form-row"" style=""display:none;""", @"class=""form-row"" style=""display:inline;""");
                        }
                        else
                        {
                            if (Device.RuntimePlatform == "UWP")
                            {
                                html = html.Replace("gtlink-btn", "unlink-btn");
                                html = html.Replace("[logoImgSrc]", @"images/BRIVOLIO Red Blue Logo UWP.png");
                                html = html.Replace("[logoWidth]", "-40px");
                                html = html.Replace("[logoImgSrc_small]", @"images/BRIVOLIO Red Blue Logo Doc.png");
                            }
                            else
                            {
                                html = html.Replace("[logoImgSrc]", @"images/BRIVOLIO Red Blue Logo Mobile.png");
                                html = html.Replace(@"class=""logoHeaderDisplayByMobileDevice""", @"class=""logoHeaderDisplayCentered""");
                                html = html.Replace("[logoImgSrc_small]", @"images/BRIVOLIO Red Blue Logo small.png");
                            }
                            html = html.Replace("[logoWidth]", logoWidthDynamic);
                            html = html.Replace("[bannerImgSrc]", @"images/aunlogin-banner.png");
                            html = html.Replace("../images", "images"); /// fixed images source
                                                                        //brivolio-quote-btn
                            html = html.Replace("quote-new-btn.png", "unlquote-new-btn.png");
                            html = html.Replace(@"class=""form-row"" style=""display:none;""", @"class=""form-row"" style=""display:inline;""");

                        }
                        html = html.Replace("DRABEVO Agent", "BRIVOLIO Agent");
                    }
                    else
                    {
                        // Replacing the whole id attribute with a class hides these elements, but
                        // it also removes their ids from the markup.
                        html = html.Replace(@"id=""btnMap""", @"class=""Invisible""");
                        html = html.Replace(@"id=""mnuInvite""", @"class=""Invisible""");
                        if (Device.Idiom == TargetIdiom.Phone)
                        {
                            html = html.Replace("[logoImgSrc]", @"images/DRABEVOLogo_iPhone_6S.png");
                            html = html.Replace("[logoWidth]", logoWidthDynamic);
                            html = html.Replace("[logoImgSrc_small]", @"images/DRABEVOLogo_iPhone_6S.png");
                        }
                        else
                        {
                            html = html.Replace("[logoImgSrc]", @"images/DRABEVOLogo.png");
                            html = html.Replace("[logoWidth]", logoWidthDynamic);
                            html = html.Replace("[logoImgSrc_small]", @"images/DRABEVOLogo.png");
                        }

                        html = html.Replace("[bannerImgSrc]", @"images/agtlogin-banner.png");

                        // Every path here puts the same image into [dynamicImage]. After the first
                        // Replace the placeholder is gone, so any later ones match nothing.
                        if (Agent == null)
                        {
                            html = html.Replace("[dynamicImage]", @"images/dynamic-image-1.png");

                        }
                        else
                        {
                            foreach (string s in "011N6F|011N6H|011KP1|011TEST6".Split('|'))
                            {
                                if (Agent.ToUpper().Contains(s))
                                {
                                    html = html.Replace("[dynamicImage]", @"images/dynamic-image-1.png");
                                }
                                continue;
                            }
                            html = html.Replace("[dynamicImage]", @"images/dynamic-image-1.png");
                        }
                    }
                }// end iOS MenuPage
                else if (TargetPlatform.Android == Device.OS) /// for Android
                {
                    
                    // Compared with the iOS BRIVOLIO path, this one does not rewrite "../images"
                    // paths.
                    if (ApplicationName == "BRIVOLIO")
                    {
                        html = html.Replace("[logoImgSrc]", @"images/BRIVOLIO Red Blue Logo.png");
                        html = html.Replace("[logoWidth]", logoWidthDynamic);
                        html = html.Replace("[logoImgSrc_small]", @"images/BRIVOLIO Red Blue Logo small.png");
                        html = html.Replace(@"class=""logoHeaderDisplayByMobileDevice""", @"class=""logoHeaderDisplayCentered""");
                        html = html.Replace("[bannerImgSrc]", @"images/aunlogin-banner.png");
                        //brivolio-quote-btn
                        html = html.Replace("quote-new-btn.png", "unlquote-new-btn.png");
                        html = html.Replace(@"class=""form-row"" style=""display:none;""", @"class=""form-row"" style=""display:inline;""");
                        html = html.Replace("DRABEVO Agent", "BRIVOLIO Agent");
                    }
                    else
                    {
                        html = html.Replace("[logoImgSrc]", @"images/DRABEVOLogo.png");
                        html = html.Replace("[logoWidth]", logoWidthDynamic);
                        html = html.Replace("[logoImgSrc_small]", @"images/DRABEVOLogo.png");
                        html = html.Replace("[bannerImgSrc]", @"images/agtlogin-banner.png");
                        html = html.Replace(@"id=""btnMap""", @"class=""Invisible""");
                        html = html.Replace(@"id=""mnuInvite""", @"class=""Invisible""");

                        if (Agent == null)
                        {
                            html = html.Replace("[dynamicImage]", @"images/dynamic-image-1.png");
                        }
                        else
                        {
                            foreach (string s in "011N6F|011N6H|011KP1|011TEST6".Split('|'))
                            {
                                if (Agent.ToUpper().Contains(s))
                                {
                                    html = html.Replace("[dynamicImage]", @"images/dynamic-image-1.png");
                                }
                                continue;
                            }
                            html = html.Replace("[dynamicImage]", @"images/dynamic-image-1.png");
                        }
                    }
                }
                return html;
            }
            catch (Exception ex)
            {
                return html;
            }
        }

        /// <summary>
        /// Asks the platform's registered IDeviceLayout implementation for the current orientation.
        /// </summary>
        public static DeviceOrientations GetScreenOrientation()
        {
            return DependencyService.Get<IDeviceLayout>().GetOrientation();
        }

        /// <summary>
        /// daysBack is passed straight to the logger. Any exception, including a missing logger
        /// service, yields false.
        /// </summary>
        public static bool ClearAllLogs(int daysBack = 0)
        {
            try
            {
                return DependencyService.Get<IGTLLogger>().ClearLogFiles(daysBack);
            }
            catch (Exception ex) { return false; }
        }

        /// <summary>
        /// Each shorter overload fills in a default and calls a longer one: the INFORMATION type,
        /// then the agent code from AgentInfo or "", ending at the writer that takes a type,
        /// message and agent code.
        /// </summary>
        public static bool LogMessage(string lMsg)
        {
            return LogMessage(Constants.LogMsgType.INFORMATION, lMsg);
        }
        public static bool LogMessage(Constants.LogMsgType lType, string lMsg)
        {
            return LogMessage(lType, lMsg, AgentInfo == null ? "" : AgentInfo.AgentCode);
        }
        public static bool LogMessage(string lMsg, Exception ex)
        {
            return LogMessage(Constants.LogMsgType.INFORMATION, lMsg, ex);
        }
        public static bool LogMessage(Constants.LogMsgType lType, string lMsg, Exception ex)
        {
            return LogMessage(lType, lMsg, ex, AgentInfo == null ? "" : AgentInfo.AgentCode);
        }
        /// <summary>
        /// Joins the text, the exception message and the stack trace with " - ", e.g. "Save failed
        /// - Timeout - at ...".
        /// </summary>
        public static bool LogMessage(Constants.LogMsgType lType, string lMsg, Exception ex, string agentCode)
        {
            StringBuilder msg = new StringBuilder();
            msg.Append(lMsg);
            msg.Append(" - ");
            msg.Append(ex.Message);
            msg.Append(" - ");
            msg.Append(ex.StackTrace);
            return LogMessage(lType, msg.ToString(), agentCode);
        }
        /// <summary>
        /// Builds a LoggerMsg stamped with local time, the type's enum name and severity 0, then
        /// writes it with row id 0. It returns true once the write returns and false if anything
        /// throws.
        /// </summary>
        public static bool LogMessage(Constants.LogMsgType lType, string lMsg, string agentCode)
        {
            try
            {
                int rowID = 0;
                LoggerMsg msg = new LoggerMsg();
                msg.agentCode = agentCode;
                msg.logDT = DateTime.Now;
                msg.logType = lType.ToString();
                msg.logSeverity = 0;
                msg.logMessage = lMsg;
                DependencyService.Get<IGTLLogger>().WriteToLogFile(msg, rowID);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
