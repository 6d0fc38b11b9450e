/*
 * Drives the login page's account actions through the shared DeviceFixture and checks the HTML
 * each step reaches: sign-up, online and offline login, password change, and recovery of a user
 * name or agent number. Each test signs up a different roster agent, because PortalApi's Register
 * refuses an agent who is already registered. xUnit runs the tests of the "device" collection one
 * at a time against the one fixture, so what one test registers is still there for the next.
 */
using Xunit;

namespace MobileAgentPortal.Tests
{
    /// <summary>
    /// The account jobs from the login page, against PortalApi's roster (stubs/PortalApi/seed.json).
    /// </summary>
    [Collection("device")]
    public class AccountTests
    {
        private readonly DeviceFixture device;

        public AccountTests(DeviceFixture device)
        {
            this.device = device;
        }

        [Fact]
        public void ARosterAgentSignsUpAndLogsInWithTheNewUserName()
        {
            // The password holds # and &, which the app sends to PortalApi as |N| and |A| and
            // Register turns back, so the login below with the same text only works if that round
            // trip kept it intact.
            Assert.Contains("Registration complete", device.SignUp("01A1234", "1970-05-12", "privera", "Secret#1&"));

            // No login button on the page reached means the login went through.
            Assert.DoesNotContain("id=\"btnLogin\"", device.LogIn("privera", "Secret#1&", "data-role=\"page\""));
        }

        [Fact]
        public void SignUpIsRefusedForAnUnknownAgentAWrongBirthDateAndAMissingField()
        {
            // PortalApi's Identity check fails for an agent code not in the roster and for 01C9012
            // with 1965-03-01 instead of its roster date 1965-02-28; the empty user name expects
            // the app's "are all required fields" wording, not PortalApi's own message.
            Assert.Contains("do not match", device.SignUp("01Z0000", "1970-05-12", "nobody", "pw"));
            Assert.Contains("do not match", device.SignUp("01C9012", "1965-03-01", "cmorgan", "pw"));
            Assert.Contains("are all required fields", device.SignUp("01C9012", "1965-02-28", "", "pw"));
        }

        [Fact]
        public void ARosterAgentWhoseSsnIsNot1111SignsUpAndAWrongPasswordIsRefused()
        {
            // Sign-up sends no real SSN, and PortalApi's Register checks only the agent number,
            // date of birth and names, so an agent whose roster SSN is not 1111 still registers.
            Assert.Contains("Registration complete", device.SignUp("01B5678", "1982-11-03", "jlee", "Right1"));

            string page = device.LogIn("jlee", "Wrong1", "id=\"login\"");

            Assert.Contains("The username or password you entered is incorrect", page);
            // The failed-login page offers the change-password link.
            Assert.Contains("onclick='ChangePW();'", page);
        }

        [Fact]
        public void OfflineTheSavedPasswordLogsInAndAnotherIsRefused()
        {
            // The first login is online, so the device holds a saved password to compare against
            // once the server is stopped.
            device.SignUp("01D2345", "1958-07-19", "dbrooks", "Saved3");
            device.LogIn("dbrooks", "Saved3", "data-role=\"page\"");
            // The finally block restarts PortalApi, so a failed assert cannot leave the later
            // tests offline.
            device.StopApi();
            try
            {
                Assert.Contains("id=\"mnuReview\"", device.LogIn("dbrooks", "Saved3", "id=\"menu\""));
                Assert.Contains("OFFLINE mode: Your credentials either do not match", device.LogIn("dbrooks", "Other3", "id=\"login_offline\""));
            }
            finally
            {
                device.StartApi();
            }
        }

        [Fact]
        public void AChangedPasswordLogsInAndTheOldOneNoLonger()
        {
            device.SignUp("01E6789", "1977-03-08", "aquinn", "Old4");
            device.Restart();
            device.Send("{\"action\":\"ChangePW\"}", "id=\"changePW\"");
            string login = device.Send("{\"action\":\"ChangePW\",\"AgentNumber\":\"01E6789\",\"DOB\":\"1977-03-08\",\"UserName\":\"aquinn\",\"pw\":\"New4\"}", "id=\"login\"").Html;
            Assert.Contains("Change Password complete", login);

            Assert.DoesNotContain("id=\"btnLogin\"", device.LogIn("aquinn", "New4", "data-role=\"page\""));
            // ChangePW stores a new salt and hash, so the old password no longer matches.
            Assert.Contains("The username or password you entered is incorrect", device.LogIn("aquinn", "Old4", "id=\"login\""));
        }

        [Fact]
        public void AForgottenUserNameIsShownOnTheLoginPage()
        {
            device.SignUp("01F1357", "1988-09-30", "rshaw", "Pw5");
            device.Restart();
            device.Send("{\"action\":\"ForgotUsername\"}", "id=\"ForgotUsername\"");

            string login = device.Send("{\"action\":\"GetUsername\",\"AgentNumber\":\"01F1357\",\"DOB\":\"1988-09-30\"}", "id=\"login\"").Html;

            // PortalApi returns the user name in ExceptionMessage, and the login page shows it
            // ahead of "Please Login to continue".
            Assert.Contains("rshaw. Please Login to continue", login);
        }

        [Fact]
        public void AForgottenAgentNumberGoesBackToTheLoginOrSignUpPage()
        {
            // These values match roster agent 01C9012 on last name, last 4 SSN, zip and date of
            // birth, which PortalApi's GetAgentCode compares.
            const string details = ",\"lastname\":\"Morgan\",\"L4SSN\":\"1111\",\"zip\":\"77002\",\"DOB\":\"1965-02-28\"}";
            device.Restart();
            // callingpage decides where a found number goes: back to the login page as text, or
            // into the register page's agent number field.
            device.Send("{\"action\":\"ForgotAgentCode\"}", "callingpage = 'login'");
            Assert.Contains("Agent Number is: 01C9012", device.Send("{\"action\":\"GetAgentCode\",\"callingpage\":\"login\"" + details, "id=\"login\"").Html);

            device.Restart();
            device.Send("{\"action\":\"Register\"}", "id=\"register\"");
            device.Send("{\"action\":\"ForgotAgentCode\"}", "callingpage = 'register'");
            Assert.Contains("value=\"01C9012\"", device.Send("{\"action\":\"GetAgentCode\",\"callingpage\":\"register\"" + details, "id=\"register\"").Html);

            device.Send("{\"action\":\"ForgotAgentCode\"}", "callingpage = 'register'");
            // With no matching agent, the app stays on the forgot-agent-number form that was
            // opened from the register page.
            Assert.Contains("Our records do not show you have an active agent code", device.Send("{\"action\":\"GetAgentCode\",\"callingpage\":\"register\",\"lastname\":\"Nobody\",\"L4SSN\":\"1111\",\"zip\":\"77002\",\"DOB\":\"1965-02-28\"}", "callingpage = 'register'").Html);
        }
    }
}
