/*
 * Loads the group 8 electronic consent questions for the first selected product and sets each
 * one's visibility and required flags. Signature pads are switched off outside the SQLite context.
 * The updated array is returned through the ref parameter after responses are filled, and all
 * questions are returned as JSON, hidden ones included.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace MobileAgentPortal
{
    public static class ElectronicConsentPageHelper
    {

        public static string GetElectronicConsentPgHtml(ref PageQuestions[] EConsentContent, DRABEVODatabase dbData, List<products> selectedProducts, PortalOutputPolicy policyXML, Screen_Navigation NavigationScreen)
        {
            // The array is assigned to the ref argument first, so the caller holds the same array
            // whose entries are updated below.
            EConsentContent = dbData.GetApplQuestions(selectedProducts[0].category_id, 8).ToArray();
            for (int i = 0; i < EConsentContent.Length; i++)
            {
                int productCode = EConsentContent[i].category_id == null ? -1 : EConsentContent[i].category_id.GetValueOrDefault();
                if (EConsentContent[i].xml_control_type == "signature" && !Queries.isSqliteContext)
                {
                    EConsentContent[i].isVisible = false;
                    EConsentContent[i].question_is_required = false;
                    continue;
                }
                // Visibility uses the section display condition, while the required flag uses the
                // question's own required condition with its stored value as the default.
                EConsentContent[i].isVisible = Validator.ComputeCondition(EConsentContent[i].screen_section_condition_display, true, policyXML, productCode);
                EConsentContent[i].question_is_required = Validator.ComputeCondition(EConsentContent[i].question_condition_required, EConsentContent[i].question_is_required, policyXML, productCode);
            }
            PolicyXMLHelper.PopulateResponse(EConsentContent.ToList<IQuestions>(), NavigationScreen, policyXML);
            return JsonConvert.SerializeObject(EConsentContent, Formatting.None);
        }
    }
}
