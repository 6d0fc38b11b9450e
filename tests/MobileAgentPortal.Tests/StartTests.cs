using System;
using System.IO;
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
        public void TheAppStartsOnTheLoginPageWithItsBannerAndLogsWhatThePageSends()
        {
            string html = device.WaitForPage("id=\"btnLogin\"").Html;

            Assert.DoesNotContain("%ErrorMess%", html);
            Assert.DoesNotContain("[logoImgSrc]", html);
            Assert.Contains("src=\"data:image/png;base64,", html);

            device.Send("{\"action\":\"LogEvent\",\"text\":\"login page shown\"}");

            string log = File.ReadAllText(Path.Combine(device.Personal, DateTime.Now.ToString("yyyyMMdd") + "_drabevoLog.txt"));
            Assert.Contains("login page shown", log);
        }
    }
}
