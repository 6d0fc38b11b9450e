/*
 * Renders the disclosure screen and handles what its web page posts back. GetScreenHtml loads the
 * screen's template, fills in the helper-built disclosure markup and client-side required-field
 * scripts, and keeps the disclosure questions in ScreenQuestions. With no questions, it clears
 * each policy's disclosure output and returns empty HTML, which makes the navigator skip the
 * screen. processCallback, reached through the callback registered by SetPageCallback, copies
 * posted answers and stored signatures into those questions. It writes them into the policy XML
 * unless the policy is submitted, saves, and moves to the next screen.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public class DisclosurePage : NavigationContentPage
    {
        public DisclosurePage()
        {

        }
        /// <summary>
        /// Registers the callback for HTML that was already rendered, without building it again.
        /// </summary>
        public DisclosurePage(string html)
        {
            SetPageCallback(html);
        }

        public override string GetScreenHtml(string data, Screen_Navigation screen)
        {
            var mainPageHtml = new Config().GetHtml(screen.html_file);

            var discPgHtml = DisclosurePageHelper.GetDisclosurePgHtml(DRABEVOApp.Database, DRABEVOApp.PolicyXML[0], screen);

            // product_id is converted to Int16, so a value outside that range throws
            // OverflowException.
            var discQsts = DRABEVOApp.Database.GetDiscData(Convert.ToInt16(screen.product_id), screen.state);
            if (discQsts.Count == 0)
            {

                foreach (var item in DRABEVOApp.PolicyXML[0].Policies)
                {
                    item.PortalOutputPolicyDisclosure = new PortalOutputPolicyDisclosure();
                }
                return "";
            }
            else
            {
                string validationCode = "";
                foreach (DisclosureData a in discQsts)
                {
                    // A question gets a script only when its required condition contains '#' and
                    // the question is flagged as conditionally required.
                    if (a.disc_question_required_condition != null && a.disc_question_required_condition.Contains("#") && a.disc_question_is_condition_required)
                    {
                        //This IF code determines whether or not to apply this validation rule
                        if (a.mapping_field.ToLower().Contains("spouse") && DRABEVOApp.PolicyXML[0].PolicyControl.Spouse != "False")
                        {
                            // Spouse-mapped questions get a rule only when PolicyControl.Spouse is
                            // not "False". "IN" in the condition becomes the section id. The field
                            // key is the id, then "$value" for select controls, then "$section":
                            // id 7, select value "Y", section 3 gives "7$Y$3", while a text box
                            // gives "7$3".
                            validationCode += Validator.GetClientSideScriptForRequiredValidation(
                                a.disc_question_required_condition.Replace("IN", a.section_id.ToString()),
                                a.id + (a.control_type == "select" ? "$" + a.disclosure_question_value : string.Empty) + "$" + a.section_id, false);
                        }
                        else if (!a.mapping_field.ToLower().Contains("spouse"))
                        {
                            // Questions not mapped to a spouse field always get their rule, built
                            // the same way.
                            validationCode += Validator.GetClientSideScriptForRequiredValidation(
                                a.disc_question_required_condition.Replace("IN", a.section_id.ToString()),
                                a.id + (a.control_type == "select" ? "$" + a.disclosure_question_value : string.Empty) + "$" + a.section_id, false);
                        }
                    }
                }

                // Both placeholders must appear verbatim in the template; otherwise the
                // replacement leaves it unchanged and no scripts or disclosure markup are
                // inserted.
                mainPageHtml = mainPageHtml.Replace("/*insert validation code here*/", validationCode);
                mainPageHtml = mainPageHtml.Replace("GetDisclosurePgData()", discPgHtml);
                // processCallback reads answers back into these questions, so they must be stored
                // before the page is shown.
                ScreenQuestions = discQsts.ToList<IQuestions>();

                return mainPageHtml;
            }
        }

        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "Disclosure");
        }


        /// <summary>
        /// Reads the screen from the top page of the navigation stack rather than from this
        /// instance. It resets DRABEVOApp.CurrentScreen to that screen so the next-screen lookup
        /// starts from the disclosure screen.
        /// </summary>
        public async void processCallback(string data)
        {
            var nav = Navigation;
            var navPage = (NavigationContentPage)nav.NavigationStack[nav.NavigationStack.Count - 1];

            DRABEVOApp.CurrentScreen = navPage.ContentScreenNavigation;

            //DISCLOSURE
            if (DRABEVOApp.CurrentScreen.html_file.ToLower() == "disclosurepage")
            {
                // Answers on a submitted policy are not overwritten, but the policy is still saved
                // and the flow still advances.
                if (PolicyXMLHelper.GetSavedPolicyStatus(navPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData) != "Submitted")
                {
                    PolicyXMLHelper.PopulateQuestionsWithResponse(data, navPage.ScreenQuestions, DRABEVOApp.CurrentScreen);
                    try
                    {
                        // Stored signature values replace whatever was posted for these fields. If
                        // any of these questions is absent, FirstOrDefault returns null, and the
                        // exception is swallowed, skipping the remaining assignments.
                        navPage.ScreenQuestions.Where(p => p.xml_mapping_object == "PolicyControl" && p.xml_mapping_field == "ApplicantSignature").FirstOrDefault().xml_question_value = DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignature;
                        navPage.ScreenQuestions.Where(p => p.xml_mapping_object == "PolicyControl" && p.xml_mapping_field == "ApplicantSignatureTextBox").FirstOrDefault().xml_question_value = DRABEVOApp.PolicyXML[0].PolicyControl.ApplicantSignatureTextBox;
                        navPage.ScreenQuestions.Where(p => p.xml_mapping_object == "PolicyControl" && p.xml_mapping_field == "SpouseSignature").FirstOrDefault().xml_question_value = DRABEVOApp.PolicyXML[0].PolicyControl.SpouseSignature;
                        navPage.ScreenQuestions.Where(p => p.xml_mapping_object == "PolicyControl" && p.xml_mapping_field == "SpouseSignatureTextBox").FirstOrDefault().xml_question_value = DRABEVOApp.PolicyXML[0].PolicyControl.SpouseSignatureTextBox;
                    }
                    catch { }

                    PolicyXMLHelper.CreateAndAddToPolicyXML(navPage.ScreenQuestions, DRABEVOApp.CurrentScreen, DRABEVOApp.PolicyXML[0]);
                }

                // The save runs for submitted and unsubmitted policies alike, with the current
                // ShowLastPage value.
                PolicyXMLHelper.SavedPolicyUpdate(navPage.SavedPolicyId, DRABEVOApp.DatabaseSavedData, DRABEVOApp.CurrentScreen, DRABEVOApp.ScreensNavigation, DRABEVOApp.PolicyXML[0], DRABEVOApp.SelectedProducts, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage, DRABEVOApp.RestService, DRABEVOApp.LoginService);

                // Passes empty HTML so the next screen builds its own markup. The four-argument
                // overload also sets IsVerified.
                new DeviceSpecificScreenNavigation().NavigateToNextScreen(string.Empty, nav, data, navPage.SavedPolicyId);
            }
        }

    }
}
