using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Android.Webkit;
using Xunit;

namespace MobileAgentPortal.Tests
{
    /// <summary>
    /// Starts PortalApi and launches the app on the device stand-in, once for all the tests of the
    /// "device" collection; the app and PortalApi keep their data in new folders.
    /// </summary>
    public class DeviceFixture : IDisposable
    {
        public const string ApiUrl = "http://127.0.0.1:5171";

        private Process portalApi;

        public DeviceFixture()
        {
            Home = Directory.CreateTempSubdirectory("device").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("PORTAL_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("BANK_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("DEVICE_PORT", "5181");
            Environment.SetEnvironmentVariable("PORTALAPI_DATA", Directory.CreateTempSubdirectory("portalapi").FullName);
            Environment.SetEnvironmentVariable("PORTALAPI_CONFIG_DB", ConfigDb);

            StartApi();
            Android.App.Activity.Launch<MobileAgentPortal.Droid.MainActivity>();
            WaitForPage("id=\"btnLogin\"");
        }

        public string Home { get; }

        public string Personal => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>The configuration database that PortalApi hands out for sync.</summary>
        public string ConfigDb => Path.Combine(AppContext.BaseDirectory, "Resources", "raw", "prodcfg.db3");

        public void StartApi()
        {
            portalApi = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "PortalApi.dll") + "\" --urls " + ApiUrl)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            portalApi.OutputDataReceived += (s, e) => { };
            portalApi.BeginOutputReadLine();
            using (HttpClient client = new HttpClient())
            {
                for (int i = 0; ; i++)
                {
                    try
                    {
                        client.GetStringAsync(ApiUrl).Wait();
                        return;
                    }
                    catch (Exception) when (i < 300)
                    {
                        Thread.Sleep(50);
                    }
                }
            }
        }

        public void StopApi()
        {
            portalApi.Kill();
            portalApi.WaitForExit();
        }

        /// <summary>Shows the login page as the app does at its start.</summary>
        public WebView Restart()
        {
            return Navigate(() => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => ((App)Xamarin.Forms.Application.Current).LoadPage("login", string.Empty)), "id=\"btnLogin\"");
        }

        /// <summary>
        /// Sends the JSON that the shown page's script would send through jsBridge and waits for
        /// the next page, which holds the text.
        /// </summary>
        public WebView Send(string json, string nextPageText)
        {
            return Navigate(() => Send(json), nextPageText);
        }

        public void Send(string json)
        {
            WebView.InvokeJavascriptInterface("jsBridge", "invokeAction", json);
        }

        public WebView WaitForPage(string text)
        {
            return WebView.WaitForPage(text, TimeSpan.FromSeconds(30));
        }

        private WebView Navigate(Action action, string nextPageText)
        {
            WebView shown = WebView.Current;
            action();
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (WebView.Current == shown || WebView.Current?.Html?.Contains(nextPageText) != true)
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("No next page holds \"" + nextPageText + "\"; shown: " + WebView.Current?.Html);
                Thread.Sleep(20);
            }
            return WebView.Current;
        }

        public void Dispose()
        {
            StopApi();
        }
    }

    [CollectionDefinition("device")]
    public class DeviceCollection : ICollectionFixture<DeviceFixture>
    {
    }
}
