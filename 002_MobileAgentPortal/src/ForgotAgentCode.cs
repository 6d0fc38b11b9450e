/*
 * Runs the agent-code recovery page. The page registers with the shared PageCallback, so JSON
 * messages from its HTML arrive in processCallback. A GetAgentCode message checks the date of
 * birth, awaits the REST lookup (which stores its reply in _response), and then either opens the
 * calling page with the agent number filled in or rebuilds this page with an error. Cancel returns
 * to the calling page with every placeholder blanked. NavToCallingPage turns a page key into a new
 * page instance, and EscapeScriptString makes the caller key safe to splice into a single-quoted
 * script literal.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileAgentPortal
{
	public class ForgotAgentCode : ContentPage
	{
		/// <summary>
		/// Holds the reply of the last lookup. processRegisterAsync writes it, and processCallback
		/// reads it only after awaiting that call, so this order must be kept.
		/// </summary>
		private string _response = "";
		public ForgotAgentCode(string html)
		{
			DRABEVOApp.PageCallback.SetPageCallback(html, this, "ForgotAgentCode");
		}
		
		protected async Task processRegisterAsync(string AgentCode, string Last4SSN, DateTime DOB, string zip)
		{
			// The last argument is "20" when the application name matches the first literal and
			// "01" otherwise.
			_response = await DRABEVOApp.RestService.ProcessGetAgentCodeAsync(AgentCode, Last4SSN, DOB, zip, DRABEVOApp.ApplicationName == "BRIVOLIO" ? "20" : "01");
		}

		/// <summary>
		/// Because this is async void, an exception cannot reach the caller, so the outer catch
		/// logs every failure, including the throw for an unknown action.
		/// </summary>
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

				// callingpage names the page to return to. It serves both as a Config HTML key and
				// as a NavToCallingPage switch key.
				string callingPage = (string)jsonData["callingpage"];

				switch (action)
				{
					case "GetAgentCode":
						string last_name = (string)jsonData["lastname"];
						string L4SSN = (string)jsonData["L4SSN"];
						string zip = (string)jsonData["zip"];
						string sDOB = (string)jsonData["DOB"];

						var bField_Validation_Success = true;
						var strError_Msg_Col = string.Empty;

						// An empty DOB becomes 1/1/1900 so the second parse below succeeds, while
						// non-empty unparsable text fails validation. For example, "13/45/2000"
						// fails and "" becomes 1/1/1900.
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

						if (bField_Validation_Success)
						{
							var DOB = DateTime.Parse(sDOB);
							await processRegisterAsync(last_name, L4SSN, DOB, zip);

							var response = _response;
							// A reply that contains "Error: ", or "could not find" in any case,
							// counts as a failed lookup, and a fixed contact message replaces it.
							if ((response.Contains("Error: ")) || (response.ToLower().Contains("could not find")))
							{
								bField_Validation_Success = false;
								strError_Msg_Col = "Our records do not show you have an active agent code with us. If this is incorrect or if you would like to get contracted, please call " + (DRABEVOApp.ApplicationName == "BRIVOLIO" ? "BRIVOLIO's Sales Support at 555-555-0100" : "DRABEVO's Sales Support at 555-555-0101");
							}
						}

						string htmlString;
						if (bField_Validation_Success)
						{
							// _response goes unencoded into the message placeholder but
							// HTML-encoded into the agent number field, and the DOB field is
							// cleared.
							htmlString = new Config().GetHtml(callingPage).Replace("%ErrorMess%", "").Replace("%ForgotUserMess%", "Agent Number is: " + _response);
							htmlString = htmlString.Replace("%AgentNumber%", WebUtility.HtmlEncode(_response)).Replace("%L4SSN%", WebUtility.HtmlEncode(L4SSN)).Replace("%DOB%", "");
							NavToCallingPage(callingPage, htmlString, nav);
						}
						else
						{
							htmlString = new Config().GetHtml("ForgotAgentCode");
							// The error is injected by rewriting the empty showError('') call in
							// the page script; the message comes only from fixed strings set
							// above.
							htmlString = htmlString.Replace("showError('');", "showError(\"" + strError_Msg_Col + "\");");
							// This keeps the original caller, so a later success or cancel still
							// returns there. The key is escaped because it comes from the incoming
							// message.
							htmlString = htmlString.Replace("callingpage = 'ForgotAgentCode'", "callingpage = '" + EscapeScriptString(callingPage) + "'");
							NavToCallingPage("ForgotAgentCode", htmlString, nav);
						}

						break;

					case "Cancel":
						htmlString = new Config().GetHtml(callingPage).Replace("%ErrorMess%", "").Replace("%ForgotUserMess%", "").Replace("%AgentNumber%", "").Replace("%L4SSN%", "").Replace("%DOB%", "");
						NavToCallingPage(callingPage, htmlString, nav);
						break;
					case "LogEvent":
						DRABEVOApp.LogMessage("ForgotAgentCode.processCallback() - " + jsonData);
						break;

					default:
						throw new Exception("Unexpected value for action: " + action);
				}
			}
			catch(Exception e)
			{
				DRABEVOApp.LogMessage("ForgotAgentCode.processCallback()", e);
			}
		}

		protected void NavToCallingPage(string callingpage, string HTML, INavigation nav)
		{
			Page page = null;

			// A key not listed here leaves page null, and that null is passed on to NavigateTo.
			switch (callingpage)
			{
				case "changePW":
					page = new ChangePWPage(HTML);
					break;
				case "ForgotAgentCode":
					page = new ForgotAgentCode(HTML);
					break;
				case "ForgotUsername":
					page = new ForgotUsername(HTML);
					break;
				case "login":
					page = new LoginPage(HTML);
					break;
				case "register":
					page = new RegisterPage(HTML);
					break;
			}

			DeviceSpecificScreenNavigation.NavigateTo(page, nav);
		}

		private static string EscapeScriptString(string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			var sb = new StringBuilder(value.Length);
			foreach (var c in value)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\'': sb.Append("\\'"); break;
					case '"': sb.Append("\\\""); break;
					case '<': sb.Append("\\u003c"); break;
					case '>': sb.Append("\\u003e"); break;
					case '&': sb.Append("\\u0026"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\u2028': sb.Append("\\u2028"); break;
					case '\u2029': sb.Append("\\u2029"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

	}
}
