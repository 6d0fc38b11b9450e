/*
 * Builds the script and HTML for the authorization questions screen and handles that screen's
 * submit callback. GetScreenHtml loads the screen's template and refreshes the agent fields on the
 * first PolicyXML entry. It then loads the question rows for the product and state, computes each
 * row's visibility and required flag, and fills saved responses. It serializes the rows to JSON
 * and splices them and other values into placeholder text in the template. It also keeps the rows
 * in ScreenQuestions. processCallback later reads ScreenQuestions from the page on top of the
 * navigation stack to map posted answers back into the policy before saving and moving on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileAgentPortal
{
    using System.Text;
    using System.Text.RegularExpressions;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Xamarin.Forms;

    public class AuthorizationPage : NavigationContentPage
    {
        public AuthorizationPage()
        {
        }

        public AuthorizationPage(string html)
        {
            this.SetPageCallback(html);
        }

        /// <summary>
        /// Order matters here. Signature rows are hidden or removed before conditions run.
        /// PopulateResponse runs before the response-based signature and label steps. The JSON is
        /// produced only after every isVisible change. The method reads DRABEVOApp.PolicyXML[0] and
        /// NameInfo[0] throughout, so a policy with at least one name entry must be loaded.
        /// </summary>
        public override string GetScreenHtml(string data, Screen_Navigation screen)
        {
            string clientSideScript;
            Config _config = new Config();
            clientSideScript = _config.GetHtml(screen.html_file);
            if (DRABEVOApp.AgentInfo !=null )
            {
                // An empty DisplayName or AgentCode falls back to the login service name or
                // DRABEVOApp.Agent.
                DRABEVOApp.PolicyXML[0].PolicyControl.AgentName = DRABEVOApp.AgentInfo.DisplayName == "" ? DRABEVOApp.LoginService.GetAgentName() : DRABEVOApp.AgentInfo.DisplayName;
                DRABEVOApp.PolicyXML[0].PolicyControl.ServicingAgent = DRABEVOApp.AgentInfo.AgentCode == "" ? DRABEVOApp.Agent : DRABEVOApp.AgentInfo.AgentCode;
            }
            else
            {
                DRABEVOApp.PolicyXML[0].PolicyControl.AgentName = DRABEVOApp.LoginService.GetAgentName();
                DRABEVOApp.PolicyXML[0].PolicyControl.ServicingAgent = DRABEVOApp.Agent;
            }

            // Rows come back for this product id and state, and every later step changes these row
            // objects in place.
            List<AuthData> authorization_Question_Details = DRABEVOApp.Database.GetAuth((int)screen.product_id, screen.state);

            StringBuilder sb = new StringBuilder();
            bool recursive_list = true;
            int sequence = 1;
            // Caches condition results keyed by condition text, so identical display conditions
            // are evaluated once per call; conditions are normalized from null to an empty string
            // first because a Dictionary throws on a null key.
            Dictionary<string, bool> alreadyComputedConditions = new Dictionary<string, bool>();

            string vvscript = "";
            string vvscript2 = "";
            // For non-UWP sources, rows whose mapping_field contains SignatureTextBox are split:
            // those without "Agent" stay in the list but are hidden, while those with "Agent" are
            // collected and removed.
            if (DRABEVOApp.PolicyXML[0].PolicySource != "UWP")
            {
                List<AuthData> automaticallyAddedSignatures = new List<AuthData>();
                foreach (var q in authorization_Question_Details)
                {
                    if (q.mapping_field != null && q.mapping_field.Contains("SignatureTextBox"))
                    {
                        if (!q.mapping_field.Contains("Agent"))
                        {
                            q.isVisible = false;
                        }
                        else
                        {
                            automaticallyAddedSignatures.Add(q);
                        }
                    }
                }

                // Removal happens in a second loop because changing a List<T> while a foreach
                // enumerates it throws InvalidOperationException.
                foreach (var item in automaticallyAddedSignatures)
                {
                    authorization_Question_Details.Remove(item);
                }
            }

            for (int i = 0; i < authorization_Question_Details.Count; i++)
            {
                if (recursive_list)
                {
                    authorization_Question_Details[i].auth_question_display_condition = authorization_Question_Details[i].auth_question_display_condition == null ? string.Empty : authorization_Question_Details[i].auth_question_display_condition;
                    if (!alreadyComputedConditions.ContainsKey(authorization_Question_Details[i].auth_question_display_condition))
                    {
                        alreadyComputedConditions.Add(authorization_Question_Details[i].auth_question_display_condition, Validator.ComputeCondition(authorization_Question_Details[i].auth_question_display_condition, true, DRABEVOApp.PolicyXML[0], screen.prod_code));
                    }
                    if (alreadyComputedConditions.ContainsKey(authorization_Question_Details[i].auth_question_display_condition))
                    {
                        // The visibility set here replaces any value set in the signature pass
                        // above, since the key is always present after the add.
                        authorization_Question_Details[i].isVisible = alreadyComputedConditions[authorization_Question_Details[i].auth_question_display_condition];
                    }
                    authorization_Question_Details[i].auth_question_required_condition = authorization_Question_Details[i].auth_question_required_condition == null ? string.Empty : authorization_Question_Details[i].auth_question_required_condition;
                    // Only the text before the first '#' is evaluated for the required flag; for
                    // example, the condition "A#B" evaluates "A". The row's current required value
                    // is passed as the second argument.
                    authorization_Question_Details[i].auth_question_required = Validator.ComputeCondition(authorization_Question_Details[i].auth_question_required_condition.Split(new char[] { '#' })[0], authorization_Question_Details[i].auth_question_required, DRABEVOApp.PolicyXML[0], screen.prod_code);

                    // When a '#' is present, the full condition text goes to the client-side
                    // validation builder, but only for visible rows that are not tables. That
                    // script builds up in sb and later replaces the template's validation
                    // placeholder.
                    if (authorization_Question_Details[i].auth_question_required_condition.IndexOf('#') != -1 && authorization_Question_Details[i].isVisible == true && authorization_Question_Details[i].control_type != "table")
                    {
                        sb.Append(Validator.GetClientSideScriptForRequiredValidation(authorization_Question_Details[i].auth_question_required_condition, this.GetClientSideId(authorization_Question_Details[i]), false));
                    }
                }
                if (DRABEVOApp.PolicyXML[0].PolicySource != "UWP")
                    recursive_list = true;
                sequence++;

                // For UWP sources, signature-typed rows are hidden and made optional after their
                // condition results were applied, so this overrides those results.
                if (authorization_Question_Details[i].xml_control_type == "signature" && DRABEVOApp.PolicyXML[0].PolicySource == "UWP")
                {
                    authorization_Question_Details[i].isVisible = false;
                    authorization_Question_Details[i].auth_question_required = false;
                }
            }

            // Fills xml_response on the rows from the policy; the signature, label and JSON steps
            // below depend on those responses.
            PolicyXMLHelper.PopulateResponse(authorization_Question_Details.ToList<IQuestions>(), screen, DRABEVOApp.PolicyXML[0]);
            if (DRABEVOApp.PolicyXML[0].PolicySource != "UWP")
            {
                // Rows with a null mapping_field are skipped; vvscript ends up
                // reflecting only the last signature row.
                var ApplicationSignatures = authorization_Question_Details.ToList().Where(o => o.mapping_field != null && o.mapping_field.Contains("SignatureTextBox"));
                foreach (var signature in ApplicationSignatures)
                {
                    // An empty response on a SignatureTextBox row hides that row and the vvdiv. A
                    // non-empty one hides every row whose mapping_field ends with "Signature" and
                    // shows vvdiv.
                    if (signature.xml_response == "")
                    {
                        signature.isVisible = false;
                        signature.auth_question_required = false;
                        vvscript = " $('#vvdiv').hide();";
                    }
                    else
                    {
                        foreach (var sig in authorization_Question_Details.ToList().Where(o => o.mapping_field != null && o.mapping_field.EndsWith("Signature")))
                        {
                            sig.isVisible = false;
                        }
                        vvscript = " $('#vvdiv').show();";
                    }
                }
            }

            foreach (var label in authorization_Question_Details.ToList().Where(o => o.control_type == "label"))
            {
                // Labels show their response after a space, so the question "Plan:" with the
                // response "A" becomes "Plan: A". A null response leaves only the trailing space.
                label.question_text = label.question_text + " " + label.xml_response;
            }

            // Runs when no PO name entry has a non-empty first name plus last name. In that case
            // owner signatures, third-applicant signatures and the officer-title row are hidden.
            if (!DRABEVOApp.PolicyXML[0].NameInfo.Any(n => n.NameType == "PO" && (n.FirstName + n.LastName != "")))
            {
                var ApplicationSignatures = authorization_Question_Details.ToList().Where(o => (o.mapping_field != null && (o.mapping_field.StartsWith("OwnerSignature") || o.mapping_field.StartsWith("Applicant3Signature"))) || o.question_text != null && o.question_text.StartsWith("Title of Officer signing as owner"));
                foreach (var signature in ApplicationSignatures)
                {
                    signature.isVisible = false;
                }
            }


            string json = JsonConvert.SerializeObject(authorization_Question_Details, Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
            string statesJson = JsonConvert.SerializeObject(DRABEVOApp.Database.GetStates().ToArray(), Newtonsoft.Json.Formatting.None);

            // The template holds literal call text such as GetAuthorizationPgData(), which is
            // replaced by the data itself so the script receives literal values.
            clientSideScript = clientSideScript.Replace("GetAuthorizationPgData()", json).Replace("GetStateData()", statesJson);
            clientSideScript = clientSideScript.Replace("// vvscript //", vvscript);
            clientSideScript = clientSideScript.Replace("// vvscript2 //", vvscript2);
            string validationData = sb.ToString();
            clientSideScript = clientSideScript.Replace("/*insert validation code here*/", validationData);
            if (DRABEVOApp.ApplicationName == "BRIVOLIO")
            {
                // For the BRIVOLIO application name, the non-STP bank Next button gets an inline
                // hidden style and the script's IsBRIVOLIO flag is turned on.
                clientSideScript = clientSideScript.Replace("btnNextNonSTPBankPg\"", "btnNextNonSTPBankPg\"  style=\"display:none\"  ");
                clientSideScript = clientSideScript.Replace("IsBRIVOLIO=false", "IsBRIVOLIO=true");
            }

            if (DRABEVOApp.ApplicationName == "BRIVOLIO")
            {
                // A "FormNumber" entry that was never set, or is null, falls back to an empty
                // form number.
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("FormNumber") && Xamarin.Forms.Application.Current.Properties["FormNumber"] != null)
                    clientSideScript = clientSideScript.Replace("GetFormNumber()", Xamarin.Forms.Application.Current.Properties["FormNumber"].ToString());
                else
                    clientSideScript = clientSideScript.Replace("GetFormNumber()", "");
            }
            // Uses the agent name assigned at the start of this method.
            clientSideScript = clientSideScript.Replace("//AGENTNAME//", DRABEVOApp.PolicyXML[0].PolicyControl.AgentName);
            var ehealth = "0116EH|011ipad2|011BB123|011CC123|011MOD19|011MODJJ|011MODLL".ToLower().Split('|').ToList();
            // The agent code is compared by lowercase prefix against the list above, and a match
            // turns the commented-out placeholder into a live ShowEhealth() call.
            if (ehealth.Any(a => DRABEVOApp.Agent.ToLower().StartsWith(a)))
            {
                clientSideScript = clientSideScript.Replace("//ShowEhealth()//", "ShowEhealth();");
            }

            // Kept so processCallback can map posted answers back onto these same rows.
            this.ScreenQuestions = authorization_Question_Details.ToList<IQuestions>();

            // Names are reduced to lowercase letters and digits and wrapped in single quotes, so
            // "O'Neil-Smith" becomes 'oneilsmith'.
            clientSideScript = clientSideScript.Replace("applname.toLowerCase()", "'" + Regex.Replace(DRABEVOApp.PolicyXML[0].NameInfo[0].LastName, @"[^0-9a-zA-Z]+", "").ToLower().Replace(" ", "") + "'");
            clientSideScript = clientSideScript.Replace("appfname.toLowerCase()", "'" + Regex.Replace(DRABEVOApp.PolicyXML[0].NameInfo[0].FirstName, @"[^0-9a-zA-Z]+", "").ToLower().Replace(" ", "") + "'");
            // Spouse names come from NameInfo[1] only when Spouse is exactly the string "True";
            // otherwise the spouse placeholders stay in the script unchanged.
            if (DRABEVOApp.PolicyXML[0].PolicyControl.Spouse == "True")
            {
                clientSideScript = clientSideScript.Replace("splname.toLowerCase()", "'" + Regex.Replace(DRABEVOApp.PolicyXML[0].NameInfo[1].LastName, @"[^0-9a-zA-Z]+", "").ToLower().Replace(" ", "") + "'");
                clientSideScript = clientSideScript.Replace("spfname.toLowerCase()", "'" + Regex.Replace(DRABEVOApp.PolicyXML[0].NameInfo[1].FirstName, @"[^0-9a-zA-Z]+", "").ToLower().Replace(" ", "") + "'");
            }

            return clientSideScript;
        }

        /// <summary>
        /// Builds the element id the client validation script targets. Select rows use
        /// id$value$section, state dropdowns use id_section, and all others use id$section. For
        /// example, id 12 in section 3 gives "12_3" for a state dropdown and "12$3" otherwise.
        /// </summary>
        private string GetClientSideId(AuthData authQuestion)
        {
            string tempClientSideId = string.Empty;
            if (authQuestion.control_type == "select")
            {
                tempClientSideId = string.Format("{0}${1}${2}", authQuestion.id, authQuestion.authorization_question_value, authQuestion.section_id);
            }
            else if (authQuestion.control_type == "dropdown/states")
            {
                tempClientSideId = authQuestion.id.ToString() + "_" + authQuestion.section_id.ToString();
            }

            else
            {
                tempClientSideId = authQuestion.id.ToString() + "$" + authQuestion.section_id.ToString();
            }

            return tempClientSideId;
        }

        public override void SetPageCallback(string html)
        {
            // Registers this page and its HTML with the shared callback handler under
            // "authorizationPage".
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "authorizationPage");
        }

        public async void processCallback(string data)
        {
            var navigation = this.Navigation;
            // The screen, saved policy id and question rows come from the page on top of the
            // navigation stack, not from this instance.
            var navpageTemp = DeviceSpecificScreenNavigation.GetNavPageFromStack(navigation);

            try
            {
                DRABEVOApp.CurrentScreen = navpageTemp.ContentScreenNavigation;

                #region Do for only Auth
                
                // Work happens only when the current screen's html_file is "authorizationpage" in
                // any letter case; for other screens the callback does nothing.
                if (DRABEVOApp.CurrentScreen.html_file.ToLower() == "authorizationpage")
                {
                    // Posted answers are written into the policy only while the saved policy's
                    // status is not "Submitted"; the agent fields are refreshed and the policy is
                    // saved either way.
                    if (PolicyXMLHelper.GetSavedPolicyStatus(navpageTemp.SavedPolicyId, DRABEVOApp.DatabaseSavedData) != "Submitted")
                    {
                        PolicyXMLHelper pHelper = new PolicyXMLHelper();
                       pHelper.PopulatePolicyXML(data, navpageTemp.ScreenQuestions, DRABEVOApp.CurrentScreen, DRABEVOApp.PolicyXML[0]);
                    }

                    if (DRABEVOApp.AgentInfo != null)
                    {
                        DRABEVOApp.PolicyXML[0].PolicyControl.AgentName = DRABEVOApp.AgentInfo.DisplayName == "" ? DRABEVOApp.LoginService.GetAgentName() : DRABEVOApp.AgentInfo.DisplayName;
                        DRABEVOApp.PolicyXML[0].PolicyControl.ServicingAgent = DRABEVOApp.AgentInfo.AgentCode == "" ? DRABEVOApp.Agent : DRABEVOApp.AgentInfo.AgentCode;
                    }
                    else
                    {
                        DRABEVOApp.PolicyXML[0].PolicyControl.AgentName = DRABEVOApp.LoginService.GetAgentName();
                        DRABEVOApp.PolicyXML[0].PolicyControl.ServicingAgent = DRABEVOApp.Agent;
                    }
                    // The save is awaited before navigation starts.
                    long reti2 = await PolicyXMLHelper.SavedPolicyUpdate(navpageTemp.SavedPolicyId, DRABEVOApp.DatabaseSavedData, DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation, DRABEVOApp.PolicyXML[0], DRABEVOApp.SelectedProducts, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage, DRABEVOApp.RestService, DRABEVOApp.LoginService);
                    DeviceSpecificScreenNavigation dssn = new DeviceSpecificScreenNavigation();
                    dssn.NavigateToNextScreen(string.Empty, navigation, data, navpageTemp.SavedPolicyId);
                }
                #endregion
            }
            catch (Exception x)
            {
                throw x;
            }
        }



    }
}
