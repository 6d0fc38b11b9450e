/*
 * Looks up the zip codes a product allows for the policy's issue state and for the issue ages of
 * its first two named people, and returns them in the serialized form the database helper gives
 * back. Any exception is logged and returned as an empty string.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace MobileAgentPortal
{
    public static partial class ProductsPageHelper
    {
        private static List<PortalOutputPolicy> PolicyList = new List<PortalOutputPolicy>();

        public class BRIVOLIOPlanValues
        {
            public string benefitAmount { get; set; }
            public string selectedPlan { get; set; }
        }

        #region -- ZipCode --
        public static string GetValidZipCodesRange(
            string product_code,
            PortalOutputPolicy policyXML,
            DRABEVODatabase dbData
            )
        {
            try
            {
                // This needs at least two NameInfo entries and a PolicyControl. If either is
                // missing, the exception is caught below and the caller gets an empty string, not
                // an error.
                return dbData.GetSerializedZipCodes(product_code, policyXML.PolicyControl.IssueState, policyXML.NameInfo[0].IssueAge, policyXML.NameInfo[1].IssueAge);
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage(ex.Message);
                return string.Empty;
            }
        }

        #endregion
    }

}
