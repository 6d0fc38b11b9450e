/*
 * Extension methods on a policy benefit. One derives the benefit's unit multiplier from a database
 * lookup on its product, and the other tests its product ID against a set of prefixes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    internal static class BenefitInfoExtensions
    {

        public static int GetMultiplier(this PortalOutputPolicyBenefitInfoBenefit b)
        {
            int multiplier = 1;

            if (b.BenefitType == "U")
            {
                // Only the product ID text before the first underscore is looked up. If the group
                // value does not parse, TryParse leaves the multiplier at 0 rather than 1.
                Int32.TryParse(DRABEVOApp.Database.GetBenefitTypeAndUnitValue(b.ProductId.Split('_')[0]).group, out multiplier);
            }

            return multiplier;
        }

        public static bool StartsWithAny(this PortalOutputPolicyBenefitInfoBenefit b, IEnumerable<string> matchWith)
        {
            foreach (var m in matchWith)
            {
                if (b.ProductId.StartsWith(m))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
