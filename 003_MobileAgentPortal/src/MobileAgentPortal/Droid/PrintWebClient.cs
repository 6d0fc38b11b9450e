/*
 * Prints a web view's page through Android's print service once the page has finished loading. The
 * job is named after DRABEVOApp.ApplicationName with " Quote" appended, for example "DRABEVO
 * Quote" once MainActivity has set that name.
 */
using Android.Content;
using Android.Print;
using Android.Webkit;

namespace MobileAgentPortal.Droid
{
    /// <summary>
    /// Sends the page to the printer once it has loaded.
    /// </summary>
    public class PrintWebClient : WebViewClient
    {
        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            PrintManager printManager = (PrintManager)Android.App.Application.Context.GetSystemService(Context.PrintService);
            string jobName = DRABEVOApp.ApplicationName + " Quote";
            printManager.Print(jobName, view.CreatePrintDocumentAdapter(jobName), null);
        }
    }
}
