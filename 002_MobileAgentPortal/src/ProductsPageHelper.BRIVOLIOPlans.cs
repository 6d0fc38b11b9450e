/*
 * Maps a category code string to its list of benefit choices, each pairing a stored benefit amount
 * with a display label. Codes 10, 11, 13 and 14 return fixed three-entry lists, code 12 builds its
 * list in a loop, and any other code yields null, so callers must handle a null result.
 */
using System.Collections.Generic;

namespace MobileAgentPortal
{
    public static partial class ProductsPageHelper
    {
        private static List<ProductsPageHelper.BRIVOLIOPlanValues> GetBRIVOLIOPlanValues(string category)
        {
            // Stays null unless a case below matches; a null category or an unlisted code falls
            // through and returns null.
            List<ProductsPageHelper.BRIVOLIOPlanValues> ulist = null;
            switch (category)
            {
                case "10":
                    ulist = new List<ProductsPageHelper.BRIVOLIOPlanValues>
                    {
                        new BRIVOLIOPlanValues { benefitAmount = "150", selectedPlan = "Plan A" },
                        new BRIVOLIOPlanValues { benefitAmount = "300", selectedPlan = "Plan B" },
                        new BRIVOLIOPlanValues { benefitAmount = "450", selectedPlan = "Plan C" },
                    };
                    break;
                case "11":
                    ulist = new List<ProductsPageHelper.BRIVOLIOPlanValues>
                    {
                        new BRIVOLIOPlanValues { benefitAmount = "1000", selectedPlan = "$1,000 Benefit Level" },
                        new BRIVOLIOPlanValues { benefitAmount = "1500", selectedPlan = "$1,500 Benefit Level" },
                        new BRIVOLIOPlanValues { benefitAmount = "2000", selectedPlan = "$2,000 Benefit Level" },
                    };
                    break;
                case "13":
                    ulist = new List<ProductsPageHelper.BRIVOLIOPlanValues>
                    {
                        new BRIVOLIOPlanValues { benefitAmount = "200", selectedPlan = "Plan A" },
                        new BRIVOLIOPlanValues { benefitAmount = "500", selectedPlan = "Plan B" },
                        new BRIVOLIOPlanValues { benefitAmount = "700", selectedPlan = "Plan C" },
                    };
                    break;
                case "12":
                    ulist = new List<ProductsPageHelper.BRIVOLIOPlanValues>();
                    // k and j advance together, giving eight entries from j=3 to j=10: "3 days"
                    // with amount "01", up to "10 days" with amount "08".
                    for (int k = 1, j = 3; j < 11; k++, j++)
                    {
                        BRIVOLIOPlanValues d = new BRIVOLIOPlanValues();
                        d.selectedPlan = j.ToString() + " days";
                        // The leading zero gives two-digit codes while k stays below 10, which
                        // holds here because k tops out at 8.
                        d.benefitAmount = "0" + k.ToString();
                        ulist.Add(d);
                    }
                    break;
                case "14":
                    ulist = new List<ProductsPageHelper.BRIVOLIOPlanValues>
                    {
                        new BRIVOLIOPlanValues { benefitAmount = "100", selectedPlan = "A" },
                        new BRIVOLIOPlanValues { benefitAmount = "200", selectedPlan = "B" },
                        new BRIVOLIOPlanValues { benefitAmount = "300", selectedPlan = "C" },
                    };
                    break;
            }
            // Each call builds a new list, so callers may change the result without affecting
            // later calls.
            return ulist;
        }
    }
}
