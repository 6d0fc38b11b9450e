using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Android.Webkit;
using Xunit;

namespace MobileAgentPortal.Tests
{
    /// <summary>
    /// Starts PortalApi in-process and launches the app on the device stand-in, once for all the
    /// tests of the "device" collection; the app keeps its data in a new folder.
    /// </summary>
    public class DeviceFixture
    {
        public const string ApiUrl = "http://127.0.0.1:5171";

        public DeviceFixture()
        {
            Home = Directory.CreateTempSubdirectory("device").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("PORTAL_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("BANK_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("DEVICE_PORT", "5181");
            Environment.SetEnvironmentVariable("PORTALAPI_DATA", Directory.CreateTempSubdirectory("portalapi").FullName);
            Environment.SetEnvironmentVariable("PORTALAPI_CONFIG_DB", Path.Combine(AppContext.BaseDirectory, "Resources", "raw", "prodcfg.db3"));

            MethodInfo portalApi = Assembly.Load("PortalApi").EntryPoint;
            new Thread(() => portalApi.Invoke(null, new object[] { new[] { "--urls", ApiUrl } })) { IsBackground = true }.Start();
            WaitForApi();

            Android.App.Activity.Launch<MobileAgentPortal.Droid.MainActivity>();
        }

        public string Home { get; }

        public string Personal => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>Sends the JSON that the shown page's script would send through jsBridge.</summary>
        public void Send(string json)
        {
            WebView.InvokeJavascriptInterface("jsBridge", "invokeAction", json);
        }

        public WebView WaitForPage(string text)
        {
            return WebView.WaitForPage(text, TimeSpan.FromSeconds(30));
        }

        private static void WaitForApi()
        {
            using (HttpClient client = new HttpClient())
            {
                for (int i = 0; ; i++)
                {
                    try
                    {
                        client.GetStringAsync(ApiUrl).Wait();
                        return;
                    }
                    catch (Exception) when (i < 200)
                    {
                        Thread.Sleep(50);
                    }
                }
            }
        }
    }

    [CollectionDefinition("device")]
    public class DeviceCollection : ICollectionFixture<DeviceFixture>
    {
    }
}
