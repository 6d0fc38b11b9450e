using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using WebView = Android.Webkit.WebView;

namespace MobileAgentPortal.Tests
{
    /// <summary>
    /// Starts PortalApi and launches the app on the device stand-in, once for all the tests of the
    /// "device" collection; the app and PortalApi keep their data in new folders.
    /// </summary>
    public class DeviceFixture : IDisposable
    {
        /// <summary>TEST_PORT_BASE moves the ports, so that two test runs can share a machine.</summary>
        private static readonly int port = int.Parse(Environment.GetEnvironmentVariable("TEST_PORT_BASE") ?? "5171");

        public static readonly string ApiUrl = "http://127.0.0.1:" + port;

        private Process portalApi;

        public DeviceFixture()
        {
            Home = Directory.CreateTempSubdirectory("device").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("PORTAL_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("BANK_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("DEVICE_PORT", (port + 10).ToString());
            Environment.SetEnvironmentVariable("PORTALAPI_DATA", Directory.CreateTempSubdirectory("portalapi").FullName);
            ServedConfigDb = Path.Combine(Directory.CreateTempSubdirectory("served").FullName, "prodcfg.db3");
            File.Copy(ConfigDb, ServedConfigDb);
            Environment.SetEnvironmentVariable("PORTALAPI_CONFIG_DB", ServedConfigDb);
            Console.SetOut(Output);

            StartApi();
            Android.App.Activity.Launch<MobileAgentPortal.Droid.MainActivity>();
            WaitForPage("id=\"btnLogin\"");
        }

        public string Home { get; }

        public string Personal => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>The configuration database that the app ships with.</summary>
        public string ConfigDb => Path.Combine(AppContext.BaseDirectory, "Resources", "raw", "prodcfg.db3");

        /// <summary>The configuration database that PortalApi hands out for sync.</summary>
        public string ServedConfigDb { get; }

        /// <summary>What the device printed: the links, calls and mails a phone would open.</summary>
        public StringWriter Output { get; } = new StringWriter();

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
            return Send(() => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => ((App)Xamarin.Forms.Application.Current).LoadPage("login", string.Empty)), "id=\"btnLogin\"");
        }

        /// <summary>
        /// Sends the JSON that the shown page's script would send through jsBridge and waits for
        /// the next page, which holds the text.
        /// </summary>
        public WebView Send(string json, string nextPageText)
        {
            return Send(() => Send(json), nextPageText);
        }

        public string SignUp(string agent, string dob, string user, string pw)
        {
            Restart();
            Send("{\"action\":\"Register\"}", "id=\"register\"");
            return Send("{\"action\":\"Register\",\"AgentNumber\":\"" + agent + "\",\"DOB\":\"" + dob + "\",\"UserName\":\"" + user + "\",\"pw\":\"" + pw + "\"}", "id=\"").Html;
        }

        /// <summary>What the device printed since the last call, waiting until it holds the text.</summary>
        public string Printed(string text)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!Output.ToString().Contains(text) && DateTime.UtcNow < end)
                Thread.Sleep(20);
            string printed = Output.ToString();
            Output.GetStringBuilder().Clear();
            return printed;
        }

        public string LogIn(string user, string pw, string nextPageText)
        {
            Restart();
            return Send("{\"action\":\"LogIn\",\"agent\":\"" + user + "\",\"password\":\"" + pw + "\"}", nextPageText).Html;
        }

        public void Send(string json)
        {
            WebView.InvokeJavascriptInterface("jsBridge", "invokeAction", json);
        }

        public WebView WaitForPage(string text)
        {
            return WebView.WaitForPage(text, TimeSpan.FromSeconds(30));
        }

        /// <summary>Sends what the page sends and returns the next script that the app has the page run holding the text.</summary>
        public string Script(string json, string text)
        {
            WebView page = WebView.Current;
            int seen = page.Evaluated.Count;
            Send(json);
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            string script;
            while ((script = page.Evaluated.Skip(seen).FirstOrDefault(s => s.Contains(text))) == null)
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The page ran no script holding \"" + text + "\".");
                Thread.Sleep(20);
            }
            return script;
        }

        /// <summary>Waits for the alert or action sheet the app shows, presses its first button and returns its message.</summary>
        public string Dialog()
        {
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (PageDialog.Current == null && DateTime.UtcNow < end)
                Thread.Sleep(20);
            PageDialog dialog = PageDialog.Current;
            dialog.Press(dialog.Buttons.First(b => b != null));
            return dialog.Message;
        }

        /// <summary>Taps the side menu's entry, as its list's ItemSelected does.</summary>
        public void Tap(string title)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ListView menu = ((SideMenuPage)((RootPage)Application.Current.MainPage).Master).Menu;
                menu.SelectedItem = menu.ItemsSource.Cast<MenuItem>().First(m => m.Title == title);
            });
        }

        /// <summary>Opens the side menu, which is built afresh for the page shown, and taps its entry.</summary>
        public string Menu(string title, string nextPageText)
        {
            Device.BeginInvokeOnMainThread(() => ((RootPage)Application.Current.MainPage).IsPresented = true);
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!((SideMenuPage)((RootPage)Application.Current.MainPage).Master).Menu.ItemsSource.Cast<MenuItem>().Any(m => m.Title == title) && DateTime.UtcNow < end)
                Thread.Sleep(20);
            return Send(() => Tap(title), nextPageText).Html;
        }

        /// <summary>Does what the user does and waits for the next page, which holds the text.</summary>
        public WebView Send(Action action, string nextPageText)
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
