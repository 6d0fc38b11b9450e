/*
 * Prepares the bank page's questions and maps the policy's premium mode to a one-letter code.
 * GetBankPgHtml walks the questions in order and sets visibility and required flags from each
 * question's section condition. It rewrites date controls for the browser and the policy issue
 * date, and lets PerformSignatureVisibilityLogic decide whether the next question is evaluated.
 * Then it fills responses and returns all questions as JSON. GetPaymentModeForBank maps the long
 * mode names below to their short codes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Validate = MobileAgentPortal.Validator;

namespace MobileAgentPortal
{
    public static class BankPageHelper
    {
        public const string PAYMENT_MODE_MONTHLY_LONG = "Monthly";
        public const string PAYMENT_MODE_MONTHLY_SHORT = "M";

        public const string PAYMENT_MODE_QUARTERLY_LONG = "Quarterly";
        public const string PAYMENT_MODE_QUARTERLY_SHORT = "Q";

        public const string PAYMENT_MODE_SEMI_ANNUAL_LONG = "Semi-Annual";
        public const string PAYMENT_MODE_SEMI_ANNUAL_SHORT = "S";

        public const string PAYMENT_MODE_ANNUAL_LONG = "Annual";
        public const string PAYMENT_MODE_ANNUAL_SHORT = "A";

        public const string PAYMENT_MODE_CC_LONG = "Monthly Credit Card";
        public const string PAYMENT_MODE_CC_SHORT = "C";
        public static string GetBankPgHtml(IEnumerable<PageQuestions> bankContent, PortalOutputPolicy policyXML, Screen_Navigation NavigationScreen, string browserRequest = "")
        {
            int i = 0;
            bool makeControlVisible = true;
            foreach (PageQuestions q in bankContent)
            {
                // A missing category_id becomes -1 as the product code passed to ComputeCondition.
                int productCode = q.category_id == null ? -1 : q.category_id.GetValueOrDefault();
                if (q.xml_control_type == "signature")
                {
                    q.isVisible = false;
                    q.question_is_required = false;
                }
                else if (makeControlVisible)
                {
                    // Both flags come from the same section display condition; visibility defaults
                    // to true, and the required flag defaults to its stored value.
                    q.isVisible = Validate.ComputeCondition(q.screen_section_condition_display, true, policyXML, productCode);
                    q.question_is_required = Validate.ComputeCondition(q.screen_section_condition_display, q.question_is_required, policyXML, productCode);
                }

                // Only calendar types that carry a parenthesised argument are rewritten relative
                // to the issue date; the last argument is true for Internet Explorer and Firefox
                // requests.
                if (q.control_type.StartsWith("calendar") && q.control_type.Contains("("))
                {
                    if (browserRequest == "internetexplorer" || browserRequest == "firefox")
                    {
                        q.control_type = Validate.GetClientSideTransformationForDate(q.control_type, policyXML.PolicyControl.IssuedDate, true);
                    }
                    else
                    {
                        q.control_type = Validate.GetClientSideTransformationForDate(q.control_type, policyXML.PolicyControl.IssuedDate, false);
                    }
                }

                // This runs after the date rewrite, so for the home office the Draft Date control
                // always ends as a plain calendar.
                if (policyXML.IsHomeOffice && q.display_name == "Draft Date")
                {
                    q.control_type = "calendar";
                }

                // The returned flag decides whether the next question gets its conditions
                // evaluated; i is that question's position in bankContent.
                makeControlVisible = PolicyXMLHelper.PerformSignatureVisibilityLogic(NavigationScreen, bankContent.ToList<IQuestions>(), i, makeControlVisible, q, policyXML);
                i++;
            }

            PolicyXMLHelper.PopulateResponse(bankContent.ToList<IQuestions>(), NavigationScreen, policyXML);

            return JsonConvert.SerializeObject(bankContent, Formatting.None);
        }

        /// <summary>
        /// Maps the premium mode text by exact, case-sensitive match, so "Semi-Annual" gives "S";
        /// any other value, including a differently cased one, gives an empty string.
        /// </summary>
        public static string GetPaymentModeForBank(PortalOutputPolicy policyXML)
        {
            switch (policyXML.PolicyControl.ModePremium)
            {
                case PAYMENT_MODE_MONTHLY_LONG:
                    return PAYMENT_MODE_MONTHLY_SHORT;
                case PAYMENT_MODE_QUARTERLY_LONG:
                    return PAYMENT_MODE_QUARTERLY_SHORT;
                case PAYMENT_MODE_SEMI_ANNUAL_LONG:
                    return PAYMENT_MODE_SEMI_ANNUAL_SHORT;
                case PAYMENT_MODE_ANNUAL_LONG:
                    return PAYMENT_MODE_ANNUAL_SHORT;
                case PAYMENT_MODE_CC_LONG:
                    return PAYMENT_MODE_CC_SHORT;
                default:
                    return String.Empty;
            }
        }
    }
}
