/*
 * Loads the group 7 consent questions for the first selected product and decides each one's
 * visibility from its display condition. It hands back only the visible questions, both as an
 * array and as JSON, through the ref parameters.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace MobileAgentPortal
{
    public static class DeliveryConsentPageHelper
    {
        public static void GetDeliveryConsentPgHtml(DRABEVODatabase dbData, ref PageQuestions[] consentContent, ref string jsonConsent, List<products> selectedProducts, PortalOutputPolicy policyxml = null)
        {
            List<PageQuestions> ConsentContent = new List<PageQuestions>();

            //get consent records - currently the first picked for SelectedProducts is used if there are multiple selections
            ConsentContent = dbData.GetApplQuestions(selectedProducts[0].category_id, 7).ToList();

            foreach (PageQuestions q in ConsentContent)
            {

                //GetVisibility
                int productCode = q.category_id == null ? -1 : q.category_id.GetValueOrDefault();
                // policyxml is optional and is passed through as given; the product code is -1
                // when category_id is missing.
                q.isVisible = Validator.ComputeCondition(q.question_condition_display, true, policyxml, productCode);

            }
            consentContent = ConsentContent.Where(p => p.isVisible).ToArray();

            jsonConsent = JsonConvert.SerializeObject(consentContent, Formatting.None);
        }
    }
}
