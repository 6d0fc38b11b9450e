using Xamarin.Forms;

namespace MobileAgentPortal
{
    /// <summary>
    /// A side menu entry: its icon and title, in the menu's text colour.
    /// </summary>
    public class MenuCell : ImageCell
    {
        public MenuCell()
        {
            TextColor = Color.White;
        }
    }
}
