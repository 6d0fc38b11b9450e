/*
 * Checks the first screen: the login page must have its placeholders filled, an inline PNG logo
 * and reachable css and js assets. Its banner link must open the expected URL, and events it logs
 * must reach today's log file.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace MobileAgentPortal.Tests
{
    [Collection("device")]
    public class StartTests
    {
        private readonly DeviceFixture device;

        public StartTests(DeviceFixture device)
        {
            this.device = device;
        }

        [Fact]
        public void TheAppStartsOnTheLoginPageWithItsLinkedBannerAndAssetsAndLogsWhatThePageSends()
        {
            string html = device.WaitForPage("id=\"btnLogin\"").Html;

            Assert.DoesNotContain("%ErrorMess%", html);
            Assert.DoesNotContain("[logoImgSrc]", html);
            Assert.Contains("src=\"data:image/png;base64,", html);
            using (HttpClient client = new HttpClient())
            {
                // Each relative css or js path in a src or href attribute is requested from the
                // WebView's address and must return a success status.
                foreach (Match asset in Regex.Matches(html, "(?:src|href)=\"((?:css|js)/[^\"]+)\""))
                {
                    Assert.True(client.GetAsync(Android.Webkit.WebView.Address + asset.Groups[1].Value).Result.IsSuccessStatusCode, asset.Groups[1].Value);
                }
            }

            device.Printed(string.Empty);
            device.Send("{\"action\":\"openDynamicLink\"}");
            Assert.Contains("OPEN https://agentportal.example/news/login-banner", device.Printed("login-banner"));
            device.Send("{\"action\":\"LogEvent\",\"text\":\"login page shown\"}");

            // The log file name starts with today's date in yyyyMMdd form, followed by
            // _drabevoLog.txt.
            string log = File.ReadAllText(Path.Combine(device.Personal, DateTime.Now.ToString("yyyyMMdd") + "_drabevoLog.txt"));
            Assert.Contains("login page shown", log);
        }
    }
}
