/*
 * A list view of menu rows built from a fresh MenuListData, so its entries reflect app state at
 * construction; MenuCell rows bind their text, icon and enabled state to MenuItem properties.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public class MenuListView : ListView
    {
        public MenuListView()
        {
            List<MenuItem> data = new MenuListData();

            ItemsSource = data;
            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = Color.Transparent;
            SeparatorVisibility = SeparatorVisibility.None;

            DataTemplate cell = new DataTemplate(typeof(MenuCell));
            cell.SetBinding(TextCell.TextProperty, "Title");
            cell.SetBinding(ImageCell.ImageSourceProperty, "IconSource");
            cell.SetBinding(Cell.IsEnabledProperty, "IsEnabled");
            ItemTemplate = cell;
        }
    }
}
