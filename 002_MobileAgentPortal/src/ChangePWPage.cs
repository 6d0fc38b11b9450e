/*
 * Shows the change-password HTML page and handles the JSON messages that page sends back through
 * processCallback. Each message's "action" value picks a branch: go to the forgot-agent-code page,
 * go back to login, write a log entry, or change the password. The change branch checks the fields
 * and awaits the REST call, which stores its result in _response. It then reads that field and
 * opens the login page with a success notice, or rebuilds this page with the error text.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace MobileAgentPortal
{
    public class ChangePWPage : ContentPage
    {
        /// <summary>
        /// Written by processChangePWAsync and read right after the await in processCallback, so it
        /// only ever holds the latest call's result.
        /// </summary>
        private apiResponse _response;

        /// <summary>
        /// BRIVOLIO agent codes start with 202 instead of 011, so the instruction text is changed before
        /// the HTML is handed to the page callback.
        /// </summary>
        public ChangePWPage(string html)
        {
            if (DRABEVOApp.ApplicationName == "BRIVOLIO")
            {
                html = html.Replace("codes begin with 011", "codes begin with 202");
            }
            // Registers the HTML and this page with the shared page callback under "changePW", the
            // same key used to fetch this page's HTML from Config when it is rebuilt.
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "changePW");
        }

        /// <summary>
        /// The result is kept in _response rather than returned, so a caller must read that field
        /// after awaiting.
        /// </summary>
        protected async Task processChangePWAsync(string AgentCode, string PW, string Last4SSN, DateTime DOB, string UserName)
        {
            // calls restservice method
            _response = await DRABEVOApp.RestService.ProccessChangePWAsync(AgentCode, PW, Last4SSN, DOB, UserName);
        }

        /// <summary>
        /// Being async void, this can't be awaited, and its exceptions, including the default-case
        /// throw, do not reach the caller.
        /// </summary>
        public async void processCallback(string data)
        {
            // Captured once so every branch navigates on the same stack.
            INavigation iNav = Navigation;

            JObject j = Newtonsoft.Json.Linq.JObject.Parse(data);
            string action = string.Empty;
            // A message without "action" leaves it empty, which falls to the default case and
            // throws.
            if (j["action"] != null)
                action = (string)j["action"];
            switch (action)
            {
                case "ForgotAgentCode":
                    // The ForgotAgentCode page is told it was opened from 'changePW' by rewriting
                    // its callingpage marker, and its error placeholder is cleared.
                    DeviceSpecificScreenNavigation.NavigateTo(new ForgotAgentCode(new Config().GetHtml("ForgotAgentCode")
                    .Replace("%ErrorMess%", "")
                    .Replace("callingpage = 'ForgotAgentCode'", "callingpage = 'changePW'")), iNav);
                    break;
                case "Cancel":
                    DeviceSpecificScreenNavigation.NavigateTo(new LoginPage(new Config().GetHtml("login")
                    .Replace("%ErrorMess%", "")
                    .Replace("%ForgotUserMess%", "")), iNav);
                    break;
                case "LogEvent":
                    DRABEVOApp.LogMessage("ChangeCWPage.processCallback() - " + j.ToString());
                    break;
                case "ChangePW":
                    /// first submit to server, then navigate to the login page if successful
                    string AgentNumber = (string)j["AgentNumber"];
                    // The last-four value is fixed here rather than read from the message; it also
                    // fills %L4SSN% if the page is rebuilt.
                    string L4SSN = "1111";
                    string DOB = (string)j["DOB"];
                    string UserName = (string)j["UserName"];

                    bool dataIntegrityTest = true;
                    string dataErrorMess = string.Empty;

                    string pw = (string)j["pw"];

                    // A blank DOB is swapped for 1/1/1900 so the later Parse succeeds, while
                    // non-blank text that won't parse fails the check, e.g. "abc" gives "DOB is
                    // not a valid Date".
                    try
                    {
                        DateTime.Parse(DOB);
                    }
                    catch
                    {
                        if (DOB.Trim() != "")
                        {
                            dataIntegrityTest = false;
                            dataErrorMess = "DOB is not a valid Date";
                        }
                        else
                            DOB = "1/1/1900";
                    }
                    if ((AgentNumber.Trim() == string.Empty) || (L4SSN.Trim() == string.Empty)
                       || (UserName.Trim() == string.Empty) || (pw.Trim() == string.Empty))
                    {
                        dataIntegrityTest = false;
                        // Joins both errors, e.g. "DOB is not a valid Date; Agent Number, User
                        // Name, and Password are all required fields".
                        if (dataErrorMess.Length > 0)
                            dataErrorMess += "; ";
                        dataErrorMess += "Agent Number, User Name, and Password are all required fields";
                    }

                    if (dataIntegrityTest)
                    {
                        // Only reached when DOB parsed above or was replaced by the fallback, so
                        // this Parse repeats a known-good one.
                        DateTime dbValue = DateTime.Parse(DOB);
                        // this waits for result
                        await processChangePWAsync(AgentNumber, pw, L4SSN, dbValue, UserName);

                        apiResponse response = _response;
                        if (response.Success)
                        {
                            DeviceSpecificScreenNavigation.NavigateTo(new LoginPage(new Config().GetHtml("login")
                            .Replace("%ForgotUserMess%", "Change Password complete. You may log in with new password")
                            .Replace("%ErrorMess%", "")), iNav);
                        }
                        else
                        {
                            dataIntegrityTest = false;
                            // The server's message replaces any local text and sends control into
                            // the rebuild below.
                            dataErrorMess = response.ExceptionMessage;
                        }
                    }
                    if (!dataIntegrityTest)
                    {
                        // Agent number, last-four and DOB are put back into their placeholders;
                        // user name and password are not refilled.
                        DeviceSpecificScreenNavigation.NavigateTo(new ChangePWPage(new Config().GetHtml("changePW")
                        .Replace("%AgentNumber%", AgentNumber)
                        .Replace("%L4SSN%", L4SSN)
                        .Replace("%DOB%", DOB)
                        .Replace("%ErrorMess%", dataErrorMess)
                        .Replace("%ForgotUserMess%", "")), iNav);
                    }
                    break;
                default:
                    throw new Exception("Unexpected value for action: " + action);
            }
        }
    }
}
