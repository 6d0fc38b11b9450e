/*
 * Shows one day's log for the signed-in agent inside a hybrid web view and handles the actions the
 * page sends back. The constructor fills the logViewer HTML template with the encoded log text and
 * registers processCallback for page messages. processCallback reads a JSON action and can reopen
 * the viewer for another date, request an e-mail of the log, write a log entry, or clear logs
 * older than a chosen date.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public class LogViewerPage : NavigationContentPage
    {
        HybridWebView webView;

        public LogViewerPage(DateTime logDT)
        {

            string html = new Config().GetHtml("logViewer");

            string logger = DependencyService.Get<IGTLLogger>().GetLogText(logDT, DRABEVOApp.AgentInfo.AgentCode);
            // Encoding before insertion keeps the log text from being read as markup, and line
            // breaks become <br> so they still show in HTML.
            logger = WebUtility.HtmlEncode(logger).Replace(Environment.NewLine, "<br>");

            html = html.Replace("[LogText]", logger);
            // The log shown is also what E-mail Log sends: the renderer mails EmailHtml as a PDF.
            webView = new HybridWebView
            {
                Html = html,
                EmailHtml = logger,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // Messages from the page arrive here as JSON strings.
            webView.RegisterAction(processCallback);

            // Accomomdate iPhones with notches
            this.Padding = new Thickness(0, 20, 0, 0);
            Content = webView;
        }

        /// <summary>
        /// Dispatches on the JSON "action" field; any action not listed throws.
        /// </summary>
        void processCallback(string data)
        {
            JObject jsonData = JObject.Parse(data);
            string sAction = (string)jsonData["action"];
            switch (sAction)
            {
                case "ShowLogByDate":

                    try
                    {
                        string logDate = null;
                        if (jsonData["logDate"] != null)
                        {
                            logDate = jsonData["logDate"].ToString();
                        }
                        // An absent or blank logDate does nothing; a valid one opens a new viewer
                        // page for that day, and a parse failure is caught and logged.
                        if (logDate != null && logDate.Trim().Length > 0)
                        {
                            DeviceSpecificScreenNavigation.
                                NavigateTo( new RootPage(new LogViewerPage(DateTime.Parse(logDate)), "Log Viewer" ), this.Navigation);
                        }
                    }
                    catch (Exception ex)
                    {
                        DRABEVOApp.LogMessage("LogViewer.processCallback()", ex);
                    }
                    break;

     
                case "Email":
                    webView.Email = true;
                    break;
                case "LogEvent":
                    DRABEVOApp.LogMessage("LogViewer.processCallback() - " + jsonData.ToString());
                    break;

                case "ClearAllLogs":

                    string clearAllLogDate = null;
                    if (jsonData["logDate"] != null)
                    {
                        clearAllLogDate = jsonData["logDate"].ToString();
                    }
                    if (clearAllLogDate != null && clearAllLogDate.Trim().Length > 0)
                    {
                        DateTime clearLogDT = DateTime.Parse(clearAllLogDate);
                        // The age of the chosen date in whole days is passed on; for example, a
                        // date 10 days and 5 hours back gives 10, and with no date 0 is passed.
                        TimeSpan span = DateTime.Now.Subtract(clearLogDT);
                        if (!DRABEVOApp.ClearAllLogs(span.Days))
                            display("Clear All Logs", "Failed to Clear All Logs", "OK");
                    }
                    else
                        if (!DRABEVOApp.ClearAllLogs(0))
                        display("Clear All Logs", "Failed to Clear All Logs", "OK");


                    break;
                default:
                    throw new Exception("Unexpected value for action: " + sAction);




            }

        }

        public override string GetScreenHtml(string data, Screen_Navigation nextScreen)
        {
            throw new NotImplementedException();
        }

        public override void SetPageCallback(string html)
        {
            throw new NotImplementedException();
        }
    }
}
