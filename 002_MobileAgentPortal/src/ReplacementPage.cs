/*
 * Builds the HTML for a replacement-form screen and stores what the user posts back from it.
 * GetScreenHtml loads the replacement questions for the screen's product and state. It returns an
 * empty string when there are none, or when the policy's replacement-form flags turn the form off.
 * Otherwise it works out visibility and required state, hides signature questions, fills saved
 * responses and injects JSON and validation script into the HTML template. The questions it keeps
 * go into ScreenQuestions, which processCallback reads from the page on top of the navigation
 * stack to write the posted data into the policy XML before saving and moving on.
 */
namespace MobileAgentPortal
{
	using System;
	using System.Linq;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using Xamarin.Forms;

	/// <summary>
	/// Replacement page.
	/// </summary>
	public class ReplacementPage : NavigationContentPage
	{
		/// <summary>
		/// The signature related field.
		/// </summary>
		public const string SIGNATURE_RELATED_FIELD = "Signature";

		/// <summary>
		/// The spouse related field.
		/// </summary>
		public const string SPOUSE_RELATED_FIELD = "Spouse";

		/// <summary>
		/// Initializes a new instance of the <see cref="ReplacementPage"/> class.
		/// </summary>
		public ReplacementPage()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReplacementPage"/> class.
		/// </summary>
		/// <param name="html">The HTML.</param>
		public ReplacementPage(string html)
		{
			// Registers this page with the shared callback handler under the name "Replacement".
			SetPageCallback(html);
		}

		/// <summary>
		/// Gets an HTML page with the data.
		/// </summary>
		/// <returns>The screen html.</returns>
		/// <param name="data">This the data required to generate the current screen</param>
		/// <param name="screen">Screen object containing information about the current screen to be generated</param>
		public override string GetScreenHtml(string data, Screen_Navigation screen)
		{
			// The policy may be null, so later reads of it use null-conditional access.
			var policy = PolicyXMLHelper.GetPolicyByProduct(screen.prod_code, DRABEVOApp.PolicyXML[0]);
			ReplacementFormData[] repl;
			var jsonString = string.Empty;

			repl = DRABEVOApp.Database.GetReplacementFormData((int)screen.product_id, screen.state).ToArray();
			if (repl.Length == 0)
			{
                // With no questions, the policy gets a new, empty replacement form before the
                // blank page is returned.
                if (policy != null) policy.PortalOutputPolicyReplacementForm = new PortalOutputPolicyReplacementForm();
				return string.Empty;
			}

			if (policy?.PortalOutputPolicyReplacementForm != null)
			{

				bool isSpousePresent = (policy.Spouse == "True");

				// The form is skipped unless the insured flag is set, or the spouse flag is set
				// and a spouse is present. Example: ShowReplacementForm false,
				// ShowReplacementFormSpouse true, Spouse "False" gives an empty page.
				if (!policy.PortalOutputPolicyReplacementForm.ShowReplacementForm && !(policy.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse & isSpousePresent))
				{
					bool showReplacementFlag = policy.PortalOutputPolicyReplacementForm.ShowReplacementForm;
					bool showReplacementFlagSpouse = policy.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse;
					// The form is reset to a new object that keeps only the two show flags.
					policy.PortalOutputPolicyReplacementForm = new PortalOutputPolicyReplacementForm();
					policy.PortalOutputPolicyReplacementForm.ShowReplacementForm = showReplacementFlag;
					policy.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse = showReplacementFlagSpouse;
					return string.Empty;
				}
			}

			int section = 0;
			// The value from PerformSignatureVisibilityLogic decides whether the next question's
			// conditions are computed; when it is false, that question keeps the values set for
			// it.
			bool falg = true;
			for (int i = 0; i < repl.Length; i++)
			{
				if (falg)
				{
					repl[i].isVisible = Validator.ComputeCondition(repl[i].replacement_question_display_condition, true, DRABEVOApp.PolicyXML[0], screen.prod_code);
					repl[i].replacement_question_required = Validator.ComputeCondition(repl[i].replacement_question_required_condition, repl[i].replacement_question_required, DRABEVOApp.PolicyXML[0], screen.prod_code);
				}

				// The flag is reset first, so the helper always receives true.
				falg = true;
				falg = PolicyXMLHelper.PerformSignatureVisibilityLogic(screen, repl.ToList<IQuestions>(), section, falg, repl[i], DRABEVOApp.PolicyXML[0]);
				section++;

				// This runs after the helper, so the replacement-form flags can still hide a
				// signature question.
				ShowHideSignatureBasedOnUWReplacementResponse(repl, policy, i);

				// For UWP policy sources, every signature control ends up hidden and not required.
				if (repl[i].xml_control_type == "signature" && DRABEVOApp.PolicyXML[0].PolicySource == "UWP")
				{
					repl[i].isVisible = false;
					repl[i].replacement_question_required = false;
				}
			}

            PolicyXMLHelper.PopulateResponse(repl.ToList<IQuestions>(), screen, DRABEVOApp.PolicyXML[0]);

			// For other sources, agent signature text boxes are dropped. If an applicant signature
			// already exists, all signature text boxes are dropped; otherwise non-agent
			// "Signature" fields stay in the list but are hidden.
			if ((DRABEVOApp.PolicyXML[0].PolicySource != "UWP"))
			{
				repl = repl.Where(o => !o.mapping_field.Contains("AgentSignatureTextBox")).ToArray();
				if (DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignature != "")
                                {
					repl = repl.Where(o => !o.mapping_field.EndsWith("SignatureTextBox")).ToArray();
				}
				else
				{
					foreach (var signature in repl.ToList().Where(o => o.mapping_field.EndsWith(SIGNATURE_RELATED_FIELD) && !o.mapping_field.Contains("Agent")))
					{
						signature.isVisible = false;
					}
				}
			}

			var validationCode = string.Empty;


			foreach (var obj in repl)
			{
				// A null condition becomes empty, so the Split and IndexOf calls below do not
				// fail.
				obj.replacement_question_required_condition = string.IsNullOrEmpty(obj.replacement_question_required_condition) ? string.Empty : obj.replacement_question_required_condition;
				// Only the text before the first '#' is evaluated here. For example, "A#B"
				// evaluates "A".
				obj.replacement_question_required = Validator.ComputeCondition((obj.replacement_question_required_condition.Split(new char[] { '#' })[0]), obj.replacement_question_required, DRABEVOApp.PolicyXML[0], screen.prod_code);
				if (obj.replacement_question_required_condition.IndexOf('#') != -1 && obj.isVisible)
				{
					// The whole condition, with each "IN" replaced by the section id, becomes
					// client-side script. The control key is id$section, or id$value$section for
					// selects. For example, id 5, value "X" and section 2 give "5$X$2".
					validationCode += Validator.GetClientSideScriptForRequiredValidation((obj.replacement_question_required_condition.Replace("IN", obj.section_id.ToString())), obj.id.ToString() + ((obj.control_type == "select") ? "$" + obj.replacement_question_value: string.Empty) + "$" + obj.section_id.ToString(), false);
				}
			}


			// EscapeHtml escapes HTML-sensitive characters so the JSON can sit inside the page
			// markup.
			jsonString = JsonConvert.SerializeObject(repl, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });  
			var currentHtml = new Config().GetHtml(screen.html_file).Replace("GetReplacementData()", jsonString).Replace("/*insert validation code here*/", validationCode);
			// processCallback uses this list to map the posted answers back into the policy XML.
			ScreenQuestions = repl.ToList<IQuestions>();
			return currentHtml;
		}

		/// <summary>
		/// Shows or hides the Signature of applicant(s) based on Uw Replacement response files.
		/// </summary>
		/// <param name="policyRepl">Policy repl.</param>
		/// <param name="replacementData">Replacement data.</param>
		/// <param name="i">The index.</param>
		private static void ShowHideSignatureBasedOnUWReplacementResponse(ReplacementFormData[] replacementData, PortalOutputPoliciesPolicy policyRepl, int i)
		{
			// Applies only to questions whose display condition mentions "Signature". It can hide
			// a question but never makes a hidden one visible. The spouse flag is used when the
			// condition also mentions "Spouse".
			if (policyRepl?.PortalOutputPolicyReplacementForm != null 
			    && replacementData[i].replacement_question_display_condition.Contains(SIGNATURE_RELATED_FIELD))
			{
				if (replacementData[i].replacement_question_display_condition.Contains(SPOUSE_RELATED_FIELD))
				{
					replacementData[i].isVisible = replacementData[i].isVisible && policyRepl.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse;
				}
				else
				{
					replacementData[i].isVisible = replacementData[i].isVisible && policyRepl.PortalOutputPolicyReplacementForm.ShowReplacementForm;
				}
			}

		}

		/// <summary>
		/// Sets the page callback.
		/// </summary>
		/// <param name="html">HTML.</param>
		public override void SetPageCallback(string html)
		{
			DRABEVOApp.PageCallback.SetPageCallback(html, this, "Replacement");
		}



		/// <summary>
		/// Processes the callback.
		/// </summary>
		/// <param name="data">Data.</param>
		public async void processCallback(string data)
		{
			var nav = this.Navigation;
			// The screen state comes from the page on top of the stack, not from this instance.
			var currentScreen = DeviceSpecificScreenNavigation.GetNavPageFromStack(this.Navigation);
			DRABEVOApp.CurrentScreen = currentScreen.ContentScreenNavigation;

			if (DRABEVOApp.CurrentScreen.html_file.ToLower() == "replacementpage")
			{
				// For a submitted policy the posted data is not written into the policy XML, but
				// the policy is still saved and navigation still proceeds.
				if (PolicyXMLHelper.GetSavedPolicyStatus(currentScreen.SavedPolicyId, DRABEVOApp.DatabaseSavedData) != "Submitted")
				{
					PolicyXMLHelper xmlObj = new PolicyXMLHelper();
					xmlObj.PopulatePolicyXML(data, currentScreen.ScreenQuestions, DRABEVOApp.CurrentScreen, DRABEVOApp.PolicyXML[0]);
				}

				// This is awaited so the save finishes before navigating to the next screen.
				await PolicyXMLHelper.SavedPolicyUpdate(currentScreen.SavedPolicyId, DRABEVOApp.DatabaseSavedData, DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation, DRABEVOApp.PolicyXML[0], DRABEVOApp.SelectedProducts, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage, DRABEVOApp.RestService, DRABEVOApp.LoginService);
				new DeviceSpecificScreenNavigation().NavigateToNextScreen(string.Empty, nav, data, currentScreen.SavedPolicyId);
			}
		}
	}
}
