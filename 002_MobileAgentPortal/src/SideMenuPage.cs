/*
 * Two side-menu pages, each stacking a padded caption label above a new MenuListView that is
 * exposed through the Menu property. SideMenuPage takes its background from the device layout's
 * header colour, so it matches the header. SideMenuPage2 uses fixed grey colours and a different
 * caption.
 */
using Xamarin.Forms;
using System.Dynamic;

namespace MobileAgentPortal
{
    public class SideMenuPage : ContentPage
    {
        public ListView Menu { get; set; }
        public SideMenuPage()
        {
            // Resolved through DependencyService, so a platform implementation of IDeviceLayout
            // must be registered; the returned hex string feeds Color.FromHex.
            var color = DependencyService.Get<IDeviceLayout>().GetHeaderBackgroundHex();
            Icon = "settings.png";
            Title = "menu";
            BackgroundColor = Color.FromHex(color);
            Menu = new MenuListView();

            // Padding is left 10, top 36, right 0, bottom 5, which pushes the caption down from
            // the top edge.
            var menuLable = new ContentView
            {
                Padding = new Thickness(10, 36, 0, 5),
                Content = new Label
                {
                    TextColor = Color.White,
                    Text = "Mobile Portal Agent"
                }
            };

            var layout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            layout.Children.Add(menuLable);
            layout.Children.Add(Menu);
            Content = layout;
        }
    }

    public class SideMenuPage2 : ContentPage
    {
        public ListView Menu { get; set; }
        public SideMenuPage2()
        {
            Icon = "settings.png";
            Title = "menu";
            BackgroundColor = Color.FromHex("333333");

            Menu = new MenuListView();

            var menuLabel2 = new ContentView
            {
                Padding = new Thickness(10, 36, 0, 5),
                Content = new Label
                {
                    TextColor = Color.FromHex("AAAAAA"),
                    Text = "MENU2"
                }
            };

            var layout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            layout.Children.Add(menuLabel2);
            layout.Children.Add(Menu);

            Content = layout;
        }
    }
}
