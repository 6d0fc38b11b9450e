/*
 * Drives the app on the shared device fixture through its post-login shell: configuration sync,
 * state preferences, main and side menu actions, the log viewer with emailing, and a newer
 * release. Most tests first reach the menu through LogInToMenu, then send JSON actions and wait
 * for page markers or printed output. The tests in this collection share the device's files and
 * the API process. The release test restarts that API with a changed seed and restores it in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MobileAgentPortal.Tests
{
    /// <summary>
    /// Sync, agent preferences, the main menu, the side menu, the log viewer and a new release.
    /// </summary>
    [Collection("device")]
    public class ShellTests
    {
        private readonly DeviceFixture device;

        public ShellTests(DeviceFixture device)
        {
            this.device = device;
        }

        /// <summary>
        /// Taps the menu item with this title and returns the HTML of the page that shows the
        /// expected marker.
        /// </summary>
        private string Tap(string title, string nextPageText)
        {
            return device.Send(() => device.Tap(title), nextPageText).Html;
        }

        /// <summary>Logs in to the main menu in its side-menu shell, choosing Texas first if asked.</summary>
        private string LogInToMenu(string agent = "01G2468", string dob = "1973-06-21", string user = "jellis", string pw = "Shell7")
        {
            device.SignUp(agent, dob, user, pw);
            // A first log-in can land on the preferences page instead of the menu; sending state
            // 44 there saves a choice so the following log-in reaches the menu.
            if (device.LogIn(user, pw, "data-role=\"page\"").Contains("id=\"AgentPreferences\""))
                device.Send("{\"state_44\":44}", "id=\"menu\"");
            return device.LogIn(user, pw, "id=\"menu\"");
        }

        [Fact]
        public void ANewerConfigurationIsDownloadedOnceAtLogIn()
        {
            LogInToMenu();
            // Pauses so the served file's new write time is clearly later than the one seen at the
            // first log-in.
            Thread.Sleep(1500);
            File.SetLastWriteTime(device.ServedConfigDb, DateTime.Now);

            device.LogIn("jellis", "Shell7", "id=\"Sync\"");
            Assert.Contains("Texas", device.Send("{\"action\":\"Sync\"}", "id=\"AgentPreferences\"").Html);
            // Single requires exactly one downloaded prodcfg file, and its bytes must match the
            // served database.
            Assert.Equal(File.ReadAllBytes(device.ServedConfigDb), File.ReadAllBytes(Directory.GetFiles(device.Personal, "prodcfg*.db3").Single()));

            // A third log-in no longer offers Sync, which shows the download happens only once.
            Assert.DoesNotContain("id=\"Sync\"", device.LogIn("jellis", "Shell7", "data-role=\"page\""));
        }

        [Fact]
        public void ChosenStatesAreSavedAndShownCheckedFromTheSideMenu()
        {
            LogInToMenu();
            Tap("Agent Preferences", "id=\"AgentPreferences\"");
            device.Send("{\"state_44\":44}", "id=\"menu\"");

            // The saved-data database must hold exactly one agent state, 44, after the preferences
            // page is submitted.
            Assert.Equal(new[] { 44 }, DRABEVOApp.DatabaseSavedData.GetAgentStates().Select(s => s.StateID));
            device.LogIn("jellis", "Shell7", "id=\"menu\"");
            Assert.Contains("value = '44' checked", Tap("Agent Preferences", "id=\"AgentPreferences\""));
        }

        [Fact]
        public void TheMainMenuOpensThePortalLinksWithTheEncryptedAgentCode()
        {
            LogInToMenu();
            device.Printed(string.Empty);

            device.Send("{\"action\":\"mnuCommissions\",\"url\":\"https://comms.example/CommissionsAgentPortal/WebForm1.aspx?m=y&AgentCode=\"}");

            // The expected link is the given URL with the encrypted agent code appended, printed
            // with an OPEN prefix.
            string link = "OPEN https://comms.example/CommissionsAgentPortal/WebForm1.aspx?m=y&AgentCode=" + Crypto.AgentCodeEncrypt("01G2468");
            Assert.Contains(link, device.Printed(link));
        }

        [Fact]
        public void TheSideMenuContactsUsAndSignsOff()
        {
            LogInToMenu();
            device.Printed(string.Empty);

            device.Tap("Contact Us");
            // Waits until the Contact Us dialog has been created before pressing its email choice.
            while (PageDialog.Current == null)
                Thread.Sleep(20);
            PageDialog.Current.Press("Email: agency@insurer-two.example");
            Assert.Contains("OPEN mailto:agency@insurer-two.example", device.Printed("mailto:"));

            Tap("Sign Off", "id=\"btnLogin\"");
        }

        [Fact]
        public void TheLogViewerShowsADaysLogAndClearsTheLogs()
        {
            LogInToMenu("011PRT00", "1961-01-15", "mhale", "Admin6");
            device.Send("{\"action\":\"LogEvent\",\"text\":\"viewer check\"}");

            Assert.Contains("viewer check", Tap("View Log", "id=\"logViewer\""));
            // The event was logged today, so yesterday's log must not contain it.
            string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            Assert.DoesNotContain("viewer check", device.Send("{\"action\":\"ShowLogByDate\",\"logDate\":\"" + yesterday + "\"}", "id=\"logViewer\"").Html);

            device.Send("{\"action\":\"ClearAllLogs\"}");
            // Clearing may finish after the action returns, so the test polls for up to 10 seconds
            // before asserting that no daily log files remain.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (Directory.GetFiles(device.Personal, "*_drabevoLog.txt").Length > 0 && DateTime.UtcNow < end)
                Thread.Sleep(20);
            Assert.Empty(Directory.GetFiles(device.Personal, "*_drabevoLog.txt"));
        }

        [Fact]
        public void TheLogIsEmailedAsAPdfWithNoQuoteOpen()
        {
            LogInToMenu("011PRT00", "1961-01-15", "mhale", "Admin6");
            // Empties the policy XML so the email is sent with no quote open.
            DRABEVOApp.PolicyXML.Clear();
            device.Send("{\"action\":\"LogEvent\",\"text\":\"mail check\"}");
            Tap("View Log", "id=\"logViewer\"");
            device.Printed(string.Empty);

            device.Send("{\"action\":\"Email\"}");

            // The attachment path is the text between "attachments: " and the following " (" in
            // the printed mail line.
            string attachment = device.Printed("MAIL").Split("attachments: ")[1].Split(" (")[0];
            Assert.Contains("mail check", System.Text.Encoding.ASCII.GetString(new iTextSharp.text.pdf.PdfReader(attachment).GetPageContent(1)));
        }

        [Fact]
        public void ANewReleaseGoesToTheDownloadPage()
        {
            LogInToMenu();
            string seed = Path.Combine(Directory.CreateTempSubdirectory("seed").FullName, "seed.json");
            // Moves LastReleaseDate in the seed copy to tomorrow, so the API reports a release
            // newer than the installed one.
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))
                .Replace("\"LastReleaseDate\": \"2025-01-01T00:00:00\"", "\"LastReleaseDate\": \"" + DateTime.Today.AddDays(1).ToString("s") + "\""));
            // The API is stopped and started again so it reads the seed file named in
            // PORTALAPI_SEED.
            device.StopApi();
            Environment.SetEnvironmentVariable("PORTALAPI_SEED", seed);
            device.StartApi();
            try
            {
                device.Restart();
                device.Send("{\"action\":\"LogIn\",\"agent\":\"jellis\",\"password\":\"Shell7\"}");
                DateTime end = DateTime.UtcNow.AddSeconds(30);
                // Polls for up to 30 seconds for the app to switch its main page to the download
                // page.
                while (!(Application.Current.MainPage is DownloadPage) && DateTime.UtcNow < end)
                    Thread.Sleep(20);
                Assert.IsType<DownloadPage>(Application.Current.MainPage);
            }
            finally
            {
                // Restarts the API without the seed override so later tests in the collection see
                // the default data.
                device.StopApi();
                Environment.SetEnvironmentVariable("PORTALAPI_SEED", null);
                device.StartApi();
            }
        }
    }
}
