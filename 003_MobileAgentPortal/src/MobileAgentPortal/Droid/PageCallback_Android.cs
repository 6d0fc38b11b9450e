using System;
using System.Reflection;
using Xamarin.Forms;

namespace MobileAgentPortal.Droid
{
    /// <summary>
    /// Shows a page's HTML in a HybridWebView whose messages go to the page's callback.
    /// </summary>
    public class PageCallback_Android : IPageCallback
    {
        /// <summary>
        /// The page's content becomes an AbsoluteLayout holding the web view and, over it, a
        /// StackLayout with the activity indicator (PolicyXMLHelper.ShowActivityIndicator).
        /// </summary>
        public object SetPageCallback(string _html, object pageObject, string page)
        {
            ContentPage contentPage = (ContentPage)pageObject;
            HybridWebView webView = new HybridWebView { Html = _html };

            if (page == "login")
            {
                webView.RegisterAction(((LoginPage)contentPage).processLogin);
            }
            else
            {
                MethodInfo callback = contentPage.GetType().GetMethod("processCallback", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                webView.RegisterAction(data => callback.Invoke(contentPage, new object[] { data }));
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                AbsoluteLayout layout = new AbsoluteLayout();
                AbsoluteLayout.SetLayoutBounds(webView, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(webView, AbsoluteLayoutFlags.All);
                layout.Children.Add(webView);

                StackLayout indicator = new StackLayout { IsVisible = false, VerticalOptions = LayoutOptions.Center };
                indicator.Children.Add(new ActivityIndicator { Color = Color.FromHex("05668D") });
                AbsoluteLayout.SetLayoutBounds(indicator, new Rectangle(0.5, 0.5, -1, -1));
                AbsoluteLayout.SetLayoutFlags(indicator, AbsoluteLayoutFlags.PositionProportional);
                layout.Children.Add(indicator);

                contentPage.Content = layout;
            });

            return webView;
        }

        public void InvokeOnMainThread(object page)
        {
            Device.BeginInvokeOnMainThread((Action)page);
        }

        /// <summary>
        /// Opens a file shipped in the app's assets.
        /// </summary>
        public void LaunchFile(string s)
        {
            Device.OpenUri(new Uri("file:///android_asset/" + s));
        }

        /// <summary>
        /// The renderer runs the script when jscript changes, so it is cleared first to run the
        /// same script again.
        /// </summary>
        public void addJSScript(object webView, string value)
        {
            HybridWebView hybridWebView = (HybridWebView)webView;
            Device.BeginInvokeOnMainThread(() =>
            {
                hybridWebView.jscript = null;
                hybridWebView.jscript = value;
            });
        }
    }
}
