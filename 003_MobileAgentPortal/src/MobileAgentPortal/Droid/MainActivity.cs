/*
 * Starts the Android app. The activity initializes Xamarin.Forms and records the device type, app
 * name and package version on DRABEVOApp. It then builds App with the Android database,
 * login-store, REST and page-callback services, and opens the login page. The assembly attributes
 * register the web view renderer and the Android services that DependencyService resolves.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using DRATEVIO.Droid;
using MobileAgentPortal.Droid;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(MobileAgentPortal.HybridWebView), typeof(HybridWebViewRenderer))]
[assembly: Dependency(typeof(DeviceLayout))]
[assembly: Dependency(typeof(DRABEVOLogger))]
[assembly: Dependency(typeof(BaseUrl_Android))]

namespace MobileAgentPortal.Droid
{
    [Activity(Label = "Mobile Agent Portal", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Forms.Init runs before App is created because Xamarin.Forms pages and
            // DependencyService lookups need the platform it sets up.
            Forms.Init(this, bundle);

            DRABEVOApp.DeviceType = Enums.deviceType.ANDROID;
            DRABEVOApp.ApplicationName = "DRABEVO";
            DRABEVOApp.ApplicationVersion = PackageManager.GetPackageInfo(PackageName, 0).VersionName;

            App app = new App(new SQLite_Android(DBType.Configuration), new SQLite_Android(DBType.SavedData), new LoginStoreAndroid(), new RestService_Android(), new PageCallback_Android());
            LoadApplication(app);
            app.LoadPage("login", string.Empty);
        }
    }
}
