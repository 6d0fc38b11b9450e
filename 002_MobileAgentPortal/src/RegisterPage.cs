/*
 * Handles callbacks from the registration HTML page by switching on the JSON "action" field. It
 * can open the forgot-agent-code page, return to login, log the event, or register. Register
 * validates the inputs and calls the REST service through processRegisterAsync, which stores the
 * result in _response. It then either goes to login with a success message or rebuilds this page
 * with the entered values and error text HTML-encoded into the template. Any other action,
 * including a missing one, throws.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;

namespace MobileAgentPortal
{
  public class RegisterPage : ContentPage
    {
        public RegisterPage(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "register");
        }

        /// <summary>
        /// Set by processRegisterAsync and read right after that call is awaited.
        /// </summary>
        private apiResponse _response;

        protected async Task processRegisterAsync(string AgentCode, string FirstName, string LastName, string PW, string Last4SSN, DateTime DOB, string UserName)
        {
            _response = await DRABEVOApp.RestService.ProccessRegisterAsync(AgentCode, FirstName, LastName, PW, Last4SSN, DOB, UserName);
        }


        public async void processCallback(string data)
        {
           var navigation =  this.Navigation;
            // data must be JSON, since JObject.Parse throws otherwise; a missing action stays
            // empty and falls to the default case.
            JObject jObject = JObject.Parse(data);
            string action = string.Empty;
            if (jObject["action"] != null)
                action = (string)jObject["action"];
			switch(action)
			{
				case "ForgotAgentCode":
					// Rewrites the template's callingpage value so the forgot-agent-code page
					// knows it was opened from registration.
					DeviceSpecificScreenNavigation.NavigateTo(new ForgotAgentCode( new Config().GetHtml("ForgotAgentCode").Replace("%ErrorMess%", "").Replace("callingpage = 'ForgotAgentCode'", "callingpage = 'register'")), Navigation);
					break;
				case "Cancel":
					DeviceSpecificScreenNavigation.NavigateTo(new LoginPage(new Config().GetHtml("login").Replace("%ErrorMess%", "").Replace("%ForgotUserMess%", "")), Navigation);
					break;
                case "LogEvent":
                    DRABEVOApp.LogMessage("RegisterPage.processCallback() - " + jObject.ToString());
                    break;
				case "Register":
                    string ErrorMess = string.Empty;
					string UserName = string.Empty;
					string AgentNumber = (string)jObject["AgentNumber"];
					// Last4SSN is fixed here, so its blank check always passes, and the same text
					// is stripped from any service error.
					string Last4SSN ="1111";
					string DOB = (string)jObject["DOB"];
                    bool allGood = true;
                    UserName = (string)jObject["UserName"];
					string PW = (string)jObject["pw"];
					ErrorMess = string.Empty;
                    // A DOB that fails to parse is an error only if it is non-blank; a blank DOB
                    // becomes "1/1/1900", which parses later.
                    try
                    {
                        var test = DateTime.Parse(DOB);
                    }
                    catch
                    {
                        if (DOB.Trim() != string.Empty)
                        {
                            allGood = false;
                            ErrorMess = "DOB is not a valid Date";
                        }
                        else
                            DOB = "1/1/1900";
                    }
					// A blank field adds this message, joined with "; " after a DOB error, giving
					// for example "DOB is not a valid Date; Agent Number, User Name, and Password
					// are all required fields".
					if (AgentNumber.Trim() == string.Empty || Last4SSN.Trim() == string.Empty || UserName.Trim() == string.Empty || PW.Trim() == string.Empty)
					{
                        allGood = false;
                        if (ErrorMess.Length > 0)
                            ErrorMess += "; ";
                        ErrorMess += "Agent Number, User Name, and Password are all required fields";
					}
                    if (allGood)
                    {
                        // This parse succeeds because allGood is true only when DOB parsed above
                        // or was replaced with the default.
                        DateTime date = DateTime.Parse(DOB);
                        await processRegisterAsync(AgentNumber, string.Empty, string.Empty, PW, Last4SSN, date, UserName);
                        var response = _response;
                        if (!response.Success)
                        {
                            allGood = false;
                            ErrorMess = response.ExceptionMessage;
                            // Removes the Last4SSN text from the service message before it is
                            // shown.
                            ErrorMess = ErrorMess.Replace(Last4SSN, "");
                        }
                    }
                    if (allGood)
                        DeviceSpecificScreenNavigation.NavigateTo(new LoginPage(new Config().GetHtml("login").Replace("%ErrorMess%", "Registration complete. Please Login to continue").Replace("%ForgotUserMess%", "")), navigation);
					else
					DeviceSpecificScreenNavigation.NavigateTo(new RegisterPage(new Config().GetHtml("register").Replace("%AgentNumber%", WebUtility.HtmlEncode(AgentNumber)).Replace("%L4SSN%", WebUtility.HtmlEncode(Last4SSN)).Replace("%DOB%", WebUtility.HtmlEncode(DOB)).Replace("%ErrorMess%", WebUtility.HtmlEncode(ErrorMess))), navigation);
					break;
				default:
					// Reached for any unknown action, including the empty string from a missing
					// field.
					throw new Exception("Unexpected value for action: " + action);
			}
        }
    }
}
