/*
 * Shows a small inline HTML page in a web view, with its relative stylesheet and link resolved
 * against a base URL supplied by the platform.
 */
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public class BaseUrlWebView : WebView
    {
    }

    public class LocalHtmlBaseUrl : ContentPage
    {
        public LocalHtmlBaseUrl()
        {
            var webview = new BaseUrlWebView();
            webview.Source = new HtmlWebViewSource
            {
                Html = "<html>\r\n<head>\r\n<link rel=\"stylesheet\" href=\"default.css\">\r\n</head>\r\n<body>\r\n<p><a href=\"form-login.html\">Launch DRABEVOApp</a></p>\r\n</body>\r\n</html>",
                BaseUrl = DependencyService.Get<IBaseUrl>().Get()
            };

            Content = webview;
        }
    }
}
