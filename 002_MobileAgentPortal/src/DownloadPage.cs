/*
 * A content page whose constructor takes an HTML string but builds no content.
 */
using System.Xml.Serialization;
using Xamarin.Forms;


namespace MobileAgentPortal
{
    public class DownloadPage : ContentPage
    {
        public DownloadPage(string html)
        {
        }
    }
}
