// Stand-ins for plug-ins that no registry serves, called members only:
// Rg.Plugins.Popup (a popup page pushed onto the current page's navigation stack),
// Plugin.Messaging (the phone dialer: prints the call, as the device stand-in prints what a
// phone would open) and Plugin.LatestVersion (an app-store stand-in: it answers the installed
// version, so no update is ever forced; only a test's own call to SetLatestVersion sets another).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private static INavigation Navigation
        {
            get { return Application.Current.MainPage.Navigation; }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Navigation.PushModalAsync(page, animate);
        }

        public Task PopAsync(bool animate = true)
        {
            return Navigation.PopModalAsync(animate);
        }
    }
}

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public interface IMessaging
    {
        IPhoneCallTask PhoneDialer { get; }
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new Messaging();

        private class Messaging : IMessaging, IPhoneCallTask
        {
            public IPhoneCallTask PhoneDialer
            {
                get { return this; }
            }

            public bool CanMakePhoneCall
            {
                get { return true; }
            }

            public void MakePhoneCall(string number, string name = null)
            {
                Console.WriteLine("CALL " + number);
            }
        }
    }
}

namespace Plugin.LatestVersion
{
    public interface ILatestVersion
    {
        string InstalledVersionNumber { get; }
        Task<string> GetLatestVersionNumber();
        Task OpenAppInStore();
    }

    public static class CrossLatestVersion
    {
        private static readonly LatestVersion current = new LatestVersion();

        public static ILatestVersion Current
        {
            get { return current; }
        }

        /// <summary>For tests only: the version the store answers from now on.</summary>
        public static void SetLatestVersion(string version)
        {
            current.Latest = version;
        }

        private class LatestVersion : ILatestVersion
        {
            public string Latest;

            public string InstalledVersionNumber
            {
                get { return Environment.GetEnvironmentVariable("APP_VERSION") ?? "1.0"; }
            }

            public Task<string> GetLatestVersionNumber()
            {
                return Task.FromResult(Latest ?? InstalledVersionNumber);
            }

            public Task OpenAppInStore()
            {
                Console.WriteLine("OPEN app store");
                return Task.CompletedTask;
            }
        }
    }
}
