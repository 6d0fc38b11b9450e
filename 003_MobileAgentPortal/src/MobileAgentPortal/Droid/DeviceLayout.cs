/*
 * Reports Android layout facts to shared code: fixed header and menu colour codes, the orientation
 * derived from display rotation, and screen size converted from pixels to density-independent
 * units.
 */
using Xamarin.Forms;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

namespace MobileAgentPortal.Droid
{
    public class DeviceLayout : IDeviceLayout
    {
        public DeviceLayout()
        {
        }

        public string GetHeaderBackgroundHex()
        {
            return "05668D";
        }

        public string GetMenuBackgroundHex()
        {
            return "028090";
        }

        public DeviceOrientations GetOrientation()
        {
            var rotation = Android.App.Application.Context.GetSystemService("window").JavaCast<IWindowManager>().DefaultDisplay.Rotation;
            // Rotation90 and Rotation270 mean the display is turned sideways, so they map to
            // Landscape, and every other rotation maps to Portrait.
            return rotation == SurfaceOrientation.Rotation90 || rotation == SurfaceOrientation.Rotation270 ? DeviceOrientations.Landscape : DeviceOrientations.Portrait;
        }

        public void GetScreenDimension(ScreenDimension sd)
        {
            var metrics = Android.Content.Res.Resources.System.DisplayMetrics;
            // Dividing by Density gives dp: a 1080x2160 screen at density 3.0 yields 360x720, and
            // the cast truncates any fraction.
            sd.Height = (int)(metrics.HeightPixels/metrics.Density);
            sd.Width = (int)(metrics.WidthPixels/metrics.Density);
        }
    }
}
