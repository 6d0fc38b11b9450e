/*
 * Shows a finished document in a hybrid web view and turns JSON messages from its script into
 * native actions. Each message's "action" field selects one of these: print, email (with or
 * without documents), open a PDF, log, or return to the products page. This page is built directly
 * from HTML and a saved policy ID, so the screen-navigation entry points throw
 * NotSupportedException.
 */
using System;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    /// <summary>
    /// "action" : "EditQuote",
	/// "ID"     : Parm[0] 
    /// </summary>
    public class PDFPage : NavigationContentPage
    {

        public PDFPage(string html, long savedPolicyId)
        {
            // The saved policy ID is stored first because returnToProductsPage reads it later to
            // find the quote.
            this.SavedPolicyId = savedPolicyId;

            html = DRABEVOApp.SetLogoImageInHeader(html);

            HybridWebView webView = new HybridWebView
            {
                Html = html,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            HybridWebView wv = webView;

            // Each message must be a JSON object. Any action name not handled below throws.
            webView.RegisterAction(data =>
            {
                JObject o = JObject.Parse(data);
                string jsAction = (string)o["action"];
                if (jsAction == "Print")
                {
                    string printHtml = (string)o["markup"];
                    wv.PrintHtml = printHtml;
                    wv.Print = true;
                }
                else if (jsAction == "Email")
                {
                    // The "Prepared For:" label is removed from the client name before it is
                    // stored app-wide for the email.
                    string tmpClientName = o["clientName"].ToString();
                    string preparedFor = "Prepared For:";
                    DRABEVOApp.clientName = tmpClientName.Replace(preparedFor, "");
                    string emailHTML = (string)o["markup"];
                    wv.EmailHtml = emailHTML;
                    wv.Email = true;
                }
                else if (jsAction == "EmailLinks")
                {
                    try
                    {
                        string tmpClientName = o["clientName"].ToString();
                        string preparedFor = "Prepared For:";
                        DRABEVOApp.clientName = tmpClientName.Replace(preparedFor, "");
                        string emailHTML = (string)o["markup"];
                        wv.EmailHtml = emailHTML;
                        wv.EmailWithDocs = true;
                    }
                    catch (Exception x)
                    {
                        throw x;
                    }
                }
                else if (jsAction == "ProductsPage")
                {
                    returnToProductsPage();
                }
                else if (jsAction == "pdf")
                {
                    // The PDF markup is read from the "pdf" key, not "markup", and passed through
                    // the same PrintHtml property as printing.
                    string pdfHTML = (string)o["pdf"];
                    wv.PrintHtml = pdfHTML;
                    wv.LoadPDF = true;
                }
                else if (jsAction == "LogEvent")
                {
                    DRABEVOApp.LogMessage("PDFPage.processCallback() - " + o.ToString());
                }
                else
                {
                    throw new Exception("Unexpected value for action: " + jsAction);
                }
            });
            this.Padding = new Thickness(0, 20, 0, 0);
            this.Content = webView;

        }
        
        /// <summary>
        /// Both overrides throw because this page is never produced through GetScreenHtml or the
        /// page callback registry.
        /// </summary>
        public override string GetScreenHtml(string data, Screen_Navigation nextScreen)
        {
            throw new NotSupportedException();
        }

        public override void SetPageCallback(string html)
        {
            throw new NotSupportedException();
        }

        private void returnToProductsPage()
        {
            try
            {
                // This builds the same message shape described on the class,
                // {"action":"EditQuote","ID":…}, from the saved policy's quote ID, and hands it to
                // a new QuoteListPage to open the products page. Any failure is logged and
                // swallowed.
                savedPolicies spol = DRABEVOApp.DatabaseSavedData.GetSavedPolicy(this.SavedPolicyId);
                JObject o = new JObject();
                o.Add("action", "EditQuote");
                o.Add("ID", spol.quote_id.ToString());

                QuoteListPage quoteList = new QuoteListPage();
                quoteList.LoadProductsPage(o.ToString());
            }
            catch(Exception ex)
            {
                DRABEVOApp.LogMessage("PDFPage.returnToProductsPage()", ex);
            }
        }
    }
}
