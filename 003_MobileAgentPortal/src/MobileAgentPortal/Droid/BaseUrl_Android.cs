/*
 * Supplies the Android asset-folder URL that local web content resolves against.
 */
using Xamarin.Forms;

namespace MobileAgentPortal.Droid
{
    public class BaseUrl_Android : IBaseUrl
    {
        public string Get()
        {
            return @"file:///android_asset/" ;
        }
    }
}
