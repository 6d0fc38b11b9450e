/*
 * A page filled by a HybridWebView that loads the given URI and expands both ways, with 20 units
 * of top padding above it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAgentPortal
{
    public class WebPage : ContentPage
    {
        public WebPage(string uri)
        {
            var browser = new HybridWebView
            {
                Uri = uri,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            this.Padding = new Thickness(0, 20, 0, 0);
            Content = browser;
        }
    }
}
