/*
 * Renders the shared HybridWebView on Android with a native WebView, wires a JavaScript bridge,
 * and turns quote HTML into a printable page or an emailed PDF. OnElementChanged builds the
 * WebView once and has JavaScriptWebViewClient inject the invokeCSharpAction helper after every
 * page load. It then loads rewritten inline HTML, a script, or an asset URI.
 * OnElementPropertyChanged reacts to Print, Email and EmailWithDocs by queuing PrintQuote or
 * HTMLToPDF on the main thread, then re-runs any script. HTMLToPDF strips header elements, writes
 * an A4 PDF to external storage with iTextSharp, and passes its path to EmailQuote.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Pdf;
using Android.Net;
using Android.OS;
using Android.Print;
using Android.Webkit;
using MobileAgentPortal;
using MobileAgentPortal.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.html.simpleparser;
using Document = global::iTextSharp.text.Document;
using System.Collections.Generic;
using System.Net.Mail;
using HtmlAgilityPack;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;

namespace MobileAgentPortal.Droid
{
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, Android.Webkit.WebView>
    {
        /// <summary>
        /// Defines a global invokeCSharpAction that forwards page calls to the object registered as
        /// jsBridge. It is evaluated again after each page finishes loading, because a navigation
        /// discards earlier script definitions.
        /// </summary>
        const string JavaScriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";
        Context _context;

        public HybridWebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);

            // The native control is created only on the first attach, and later element swaps
            // reuse it and rebind the bridge.
            if (Control == null)
            {
                var webView = new Android.Webkit.WebView(_context);
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DatabaseEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                webView.SetWebChromeClient(new WebChromeClient());
                // The helper text goes to the client, which evaluates it once each page has
                // finished loading.
                webView.SetWebViewClient(new JavaScriptWebViewClient($"javascript: {JavaScriptFunction}"));
                webView.SetWebChromeClient(new WebChromeClient());
                SetNativeControl(webView);
            }

            if (e.OldElement != null)
            {
                // this is where all the Finalization should occure and remove any unmanaged resource that need to be destroyed when application exits.
                Control.RemoveJavascriptInterface("jsBridge");
                e.OldElement.Cleanup();
            }

            if (e.NewElement != null)
            {
                Control.Settings.AllowFileAccess = true;
                Control.Settings.AllowFileAccessFromFileURLs = true;
                Control.Settings.AllowUniversalAccessFromFileURLs = true;
                if (Element.Print) Print();
                else if (Element.Email) HTMLToPDF("", "", false);
                else if (Element.EmailWithDocs) HTMLToPDF("", "", true);

                // Added before any content loads, because an interface added to a WebView is only
                // visible to pages loaded afterwards.
                Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                if (Element.Html != null)
                {
                    // Helper calls in the markup are replaced with literal values before loading.
                    // For example, DisplayHOButton() becomes 'block' and isMobileDevice() becomes
                    // 1 == 1, so the shared page evaluates fixed mobile values. The asset base URL
                    // lets relative css/ and js/ paths resolve.
                    Control.LoadDataWithBaseURL("file:///android_asset/", Element.Html.Replace("DisplayHOButton()", "'block'")
                                                                                           .Replace("ProceedWOSTP()", "'none'")
                                                                                           .Replace("DisplayAgentCode()","'none'")
                                                                                           .Replace("isMobileDevice()","1 == 1")
                                                                                           .Replace("NotUWP=false","NotUWP=true")  //This is to get the button\text working correctly on the web
                                                                                           .Replace("GetFormNumber()",""), "text/html", "utf-8", null);

                }
                else if (Element.jscript != null)
                {
                    // WebView methods must run on the UI thread, so evaluation is queued there.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Control.EvaluateJavascript(Element.jscript, null));
                }
                else
                {
                    // With neither Html nor jscript set, Uri is treated as a path under the APK's
                    // assets folder.
                    Control.LoadUrl($"file:///android_asset/{Element.Uri}");
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Height changes return early, so resizing does not re-run the script below.
            if (e.PropertyName == "Height") return;
            
            if (e.PropertyName == "Print")
            {
                Device.BeginInvokeOnMainThread(() => PrintQuote(sender));
            }
            
            if (e.PropertyName == "Email")
            {
                // The sender is the HybridWebView whose EmailHtml supplies the PDF content.
                Device.BeginInvokeOnMainThread(() => HTMLToPDF(sender, "QuoteFile"));
            }

            if (e.PropertyName == "EmailWithDocs")
            {
                Device.BeginInvokeOnMainThread(() => HTMLToPDF(sender, "QuoteFile", true));
            }
            
            // Every other property change, including the three above, re-evaluates the current
            // jscript. The null check inside the callback covers an element detached before the
            // queued call runs.
            try
            {
                if (Element.jscript != null)
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { if (Element != null) Control.EvaluateJavascript(Element.jscript, null); });
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("HybridWebViewRenderer.OnElementPropertyChanged", ex);
            }
        }

        public void Print()
        {

        }

        public void HTMLToPDF(object sender, string filename, bool docs = false)
        {
            try
            {
                // The sender must be a HybridWebView, and any other value throws here and is
                // logged by the catch below.
                HybridWebView wv = (HybridWebView)sender;
                var webView = new Android.Webkit.WebView(Android.App.Application.Context);
                var webViewClient = new Android.Webkit.WebViewClient();
                PrintWebClient pwv = new PrintWebClient();
                webView.SetWebViewClient(pwv);
                string html = "<html><body><h1>Test Content</h1><p>Testing, testing, testing...</p></body></html>";
                // The markup is wrapped in an html element so the XPath queries below have a
                // single root.
                html = "<html>" + wv.EmailHtml + "</html>";
                string OutputFile = "";
                var hdoc = new HtmlAgilityPack.HtmlDocument();
                hdoc.LoadHtml(html);
                HtmlAgilityPack.HtmlNode node = hdoc.DocumentNode.SelectSingleNode("/html");
                // Removes the logo header div that sits directly under the root, and then the
                // first row with id hrline anywhere, leaving the quote body for the PDF.
                HtmlAgilityPack.HtmlNode logohdr = node.SelectSingleNode("div[@id='logoHeaderImage']");
                if (logohdr != null)
                    logohdr.Remove();
                HtmlAgilityPack.HtmlNode hrline = node.SelectSingleNode("//tr[@id='hrline']");
                if (hrline != null)
                    hrline.Remove();
                
                // InnerHtml drops the wrapper html tag again before parsing.
                html = node.InnerHtml;
                string filepath = Android.OS.Environment.ExternalStorageDirectory.Path;
                // The PDF name depends on the running application's name. FileMode.Create
                // overwrites any earlier file, so each request replaces the last PDF.
                if (DRABEVOApp.ApplicationName == "BRIVOLIO")
                    OutputFile = "unlquote.pdf";
                else
                    OutputFile = "gtlquote.pdf";

                string gtlpath = System.IO.Path.Combine(filepath, OutputFile);
                FileStream stream = new FileStream(gtlpath, FileMode.Create);
                // HtmlWorker parses simple HTML into A4 page elements. The document is opened
                // before parsing and closed before the stream, so the PDF trailer is written into
                // the file.
                var doc = new Document(PageSize.A4);
                var wri = PdfWriter.GetInstance(doc, stream);
                HtmlWorker writer = new HtmlWorker(doc);
                doc.Open();
                StringReader sr = new StringReader(html);
                writer.StartDocument();
                writer.Parse(sr);
                writer.EndDocument();
                writer.Close();
                doc.Close();
                wri.Close();
                stream.Close();  
                string mySubject = "";
                // If no policy is loaded, the agent name is null and the subject is just " -
                // Requested Quote".
                mySubject = DRABEVOApp.PolicyXML.FirstOrDefault()?.PolicyControl.AgentName + " - Requested Quote";

                if (docs) EmailQuote(gtlpath, mySubject, true);
                else EmailQuote(gtlpath, mySubject, false);
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("HybridWebViewRenderer.PrintQuote()", ex);
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and failures are caught and logged
        /// here.
        /// </summary>
        public async void EmailQuote(string pdfPath, string subject, bool docs)
        {
            try
            {
                Xamarin.Essentials.EmailMessage message = new Xamarin.Essentials.EmailMessage();
                string sBody = "";
                sBody += "<p>Attached please find the quotation you requested from " + DRABEVOApp.PolicyXML.FirstOrDefault()?.PolicyControl.AgentName + "</p>";
                message.Body = sBody;
                message.Subject = subject;
                message.BodyFormat = Xamarin.Essentials.EmailBodyFormat.Html;
                // The PDF written by HTMLToPDF is attached by path, and ComposeAsync opens the
                // device's mail composer instead of sending directly.
                message.Attachments.Add(new Xamarin.Essentials.EmailAttachment(pdfPath));
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("HybridWebViewRenderer.EmailQuote()", ex);
            }
        }

        private void PrintQuote(object sender)
        {
            try
            {
                HybridWebView wv = (HybridWebView)sender;
                var webView = new Android.Webkit.WebView(Android.App.Application.Context);
                var webViewClient = new Android.Webkit.WebViewClient();
                PrintWebClient pwv = new PrintWebClient();
                webView.SetWebViewClient(pwv);
                string html = "<html><body><h1>Test Content</h1><p>Testing, testing, testing...</p></body></html>";
                // The [css] placeholder in the head is replaced below with stylesheet and script
                // links. These resolve against the asset base URL given to LoadDataWithBaseURL.
                html = "<html><head>[css]</head>" + wv.PrintHtml + "</html>";

                string css = "<link rel='stylesheet' href='css/themes/default/jquery.mobile-1.4.5.min.css'>" +
                             "<link rel='stylesheet' href='css/DRABEVOStyle.css'>" +
                             "<script src='js/jquery.js'></script>" +
                             "<script src='js/jquery.mobile-1.4.5-DRABEVO.min.js'></script>" +
                             "<script src='js/accounting.min.js'></script>" +
                             "<script src='js/drabevo-common.js'></script>" +
                             "<script src='js/drabevo-form-screen.js'></script>";

                html = html.Replace("[css]", css);
                // The page loads into a separate WebView, not the visible control, and
                // PrintWebClient receives its page events.
                webView.LoadDataWithBaseURL("file:///android_asset/", html, "text/html", "utf-8", null);
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("HybridWebViewRenderer.PrintQuote()", ex);
            }
        }

        /// <summary>
        /// Evaluates one fixed script after every page load; the renderer uses it to re-define the
        /// bridge helper.
        /// </summary>
        public class JavaScriptWebViewClient : WebViewClient
        {
            string _javascript;

            public JavaScriptWebViewClient(string javascript)
            {
                _javascript = javascript;
            }

            public override void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                base.OnPageFinished(view, url);
                // Queued on the main thread instead of running inline inside the page-finished
                // callback.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => view.EvaluateJavascript(_javascript, null));
            }

        }

    }
}
