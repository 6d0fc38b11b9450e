/*
 * Runs the username recovery page with the same callback pattern: messages from its HTML arrive in
 * processCallback as JSON, and the action field picks the branch. GetUsername checks the date of
 * birth and agent number and awaits the REST lookup into _response. On success it opens the login
 * page showing the returned text; otherwise it reopens this page with the entered values and the
 * error. ForgotAgentCode opens that page with its caller marker rewritten to ForgotUsername so it
 * comes back here, and Cancel returns to login.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileAgentPortal
{
	public class ForgotUsername : ContentPage
	{
		private string _response = "";
		public ForgotUsername(string html)
		{
			DRABEVOApp.PageCallback.SetPageCallback(html, this, "ForgotUsername");
		}

		protected async Task processRegisterAsync(string AgentCode, string Last4SSN, DateTime DOB)
		{
			// Stores the reply in _response instead of returning it, so callers must await this
			// before reading the field.
			_response = await DRABEVOApp.RestService.ProcessGetUserNameAsync(AgentCode, Last4SSN, DOB);
		}

		public async void processCallback(string data)
		{
			try
			{
				var nav = Navigation;
				var jsonData = JObject.Parse(data);
				var action = string.Empty;
				if (jsonData["action"] != null)
				{
					action = (string)jsonData["action"];
				}

				switch (action)
				{
					case "GetUsername":
						var AgentCode = (string)jsonData["AgentNumber"];
						var Last4SSN = "1111";
						var sDOB = (string)jsonData["DOB"];

						var bField_Validation_Success = true;
						var strError_Msg_Col = string.Empty;

						// The date rule matches the agent-code page: empty becomes 1/1/1900 so the
						// later parse succeeds, and any other unparsable text fails.
						try
						{
							DateTime.Parse(sDOB);
						}
						catch
						{
							if (sDOB.Trim() != "")
							{
								bField_Validation_Success = false;
								strError_Msg_Col = "DOB is not a valid Date";
							}
							else
							{
								sDOB = "1/1/1900";
							}
						}

						// Errors build up with "; " between them. A bad DOB plus a blank agent
						// number gives "DOB is not a valid Date; Agent Number, Last 4 SSN are
						// required."
						if (AgentCode.Trim() == string.Empty || Last4SSN.Trim() == string.Empty)
						{
							bField_Validation_Success = false;
							if (strError_Msg_Col.Length > 0)
								strError_Msg_Col += "; ";
							strError_Msg_Col += "Agent Number, Last 4 SSN are required.";
						}

						if (bField_Validation_Success)
						{
							var DOB = DateTime.Parse(sDOB);
							await processRegisterAsync(AgentCode, Last4SSN, DOB);

							var response = _response;
							// On a failed lookup the reply itself becomes the displayed message,
							// with every occurrence of the Last4SSN value removed from it.
							if ((response.Contains("Error: ")) || (response.ToLower().Contains("could not find")))
							{
								bField_Validation_Success = false;
								strError_Msg_Col = response;
								strError_Msg_Col = strError_Msg_Col.Replace(Last4SSN, "");
							}
						}

						if (bField_Validation_Success)
						{
							// On success the reply goes into the login page's message placeholder,
							// and the error placeholder receives the collected message, which is
							// empty here.
							string htmlData = new Config().GetHtml("login").Replace("%ErrorMess%", strError_Msg_Col).Replace("%ForgotUserMess%", _response +". Please Login to continue");

							DeviceSpecificScreenNavigation.NavigateTo(new LoginPage(htmlData), nav);
						}
						else
						{
							// Entered values are HTML-encoded before going back into the form
							// fields so the user sees them again; the error text is inserted
							// unencoded.
							var html = new Config().GetHtml("ForgotUsername")
								.Replace("%AgentNumber%", WebUtility.HtmlEncode(AgentCode))
								.Replace("%L4SSN%", WebUtility.HtmlEncode(Last4SSN))
								.Replace("%DOB%", WebUtility.HtmlEncode(sDOB))
								.Replace("%ErrorMess%", strError_Msg_Col);

							DeviceSpecificScreenNavigation.NavigateTo(new ForgotUsername(html), nav);
						}

						break;

					case "ForgotAgentCode":
						DeviceSpecificScreenNavigation.NavigateTo(new ForgotAgentCode(new Config().GetHtml("ForgotAgentCode").Replace("%ErrorMess%", "").Replace("callingpage = 'ForgotAgentCode'", "callingpage = 'ForgotUsername'")), nav);
						break;

					case "Cancel":
						string loginPageHtml = new Config().GetHtml("login").Replace("%ErrorMess%", "").Replace("%ForgotUserMess%", "");

						DeviceSpecificScreenNavigation.NavigateTo(new LoginPage(loginPageHtml), nav);
						break;

					case "LogEvent":
						DRABEVOApp.LogMessage("RegisterPage.processCallback() - " + jsonData);
						break;

					default:
						throw new Exception("Unexpected value for action: " + action);
				}
			}
			catch (Exception e)
			{
				DRABEVOApp.LogMessage("ForgotUsername.processCallback()", e);
			}
		}
	}
}
