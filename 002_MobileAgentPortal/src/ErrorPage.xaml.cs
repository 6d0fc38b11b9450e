/*
 * Shows the given HTML in a hybrid web view that fills the page, with 20 units of top padding
 * above it.
 */
using Xamarin.Forms;
using Ex = System.Linq.Expressions;
using Xamarin.Forms.Xaml;

namespace MobileAgentPortal
{
    public class ErrorPage : ContentPage
    {
        public ErrorPage(string html)
        {
                var webview = new HybridWebView
                {
                    Html = html,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
            this.Padding = new Thickness(0, 20, 0, 0);
            Content = webview;
        }
    }
}
