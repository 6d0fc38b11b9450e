/*
 * Builds the printable quote page as HTML fragments for one applicant, or for an applicant and
 * spouse, and the selected products. Rows are gathered in order as pairs of HTML text and a
 * control type ("header" or "label"). The order is: brand header, applicant details, a premium
 * table with a section per product, a totals row, a closing note and the preparation date.
 * Premiums are summed into running accumulators while the rows are written, so row output and
 * totals must stay in step. The rows become a JSON array that is substituted into the
 * "PDFPrintPage" HTML template. BRIVOLIO uses a five-column, four-mode layout and every other
 * application name uses two columns.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace MobileAgentPortal
{
    public static partial class ProductsPageHelper
    {
        /// <summary>
        /// Returns the finished page text, or an empty string when there are no policies or when
        /// anything throws. Callers cannot tell these two cases apart. policyXML must not be null,
        /// because its Policies property is read first. NameInfo[0] must exist with a non-null
        /// BirthDate. NameInfo[1] is also needed when the spouse flag is "True". A missing entry
        /// throws and ends in the catch block.
        /// </summary>
        public static string GetPrintPageContents(PortalOutputPolicy policyXML, string applicationName, List<products> selectedProducts, DRABEVODatabase dbData)
        {
            // Stays empty if the method returns early, so that path gives the same result as the
            // catch block.
            var page = "";

            // annualPremium, semiannualPremium and quarterlyPremium collect BRIVOLIO spouse
            // premiums only, in the separate spouse block. Other brands never touch them.
            var annualPremium = (decimal)0.0;
            var semiannualPremium = (decimal)0.0;
            var quarterlyPremium = (decimal)0.0;
            // These three collect BRIVOLIO insured benefits, including benefits reached through
            // the copy-rider branch. They are added to the spouse sums when the totals row is
            // built.
            var brivolioAnnualPremium = (decimal)0.0;
            var brivolioSemiannualPremium = (decimal)0.0;
            var brivolioQuarterlyPremium = (decimal)0.0;
            // Monthly premium sum for BRIVOLIO spouse benefits. It is the counterpart of
            // modePremium for the spouse side.
            var brivolioModalizedSSLPrem = (decimal)0.0;

            try
            {
                // With no policies, no rows are built and the empty page is returned.
                if (policyXML.Policies == null)
                    return page;
                // Every brand adds to this single running total. Non-BRIVOLIO pages print it as
                // their only total. Copy-rider spouse premiums and the ModePremiumSP summary row
                // add to it for any brand.
                var modePremium = (decimal)0.0;
                // Runs before any row is built, so the Spouse flag is tested only after this call
                // has processed the policy.
                PolicyXMLHelper.SetPolicySpouse(policyXML);

                // Despite its name, this is an ordered list, not a lookup, and duplicate rows are
                // allowed. Item1 is the HTML text and Item2 is the control type. A row's position
                // in the list becomes its question_id in the JSON, so the order in which rows are
                // added is the order they appear on the page.
                var dictionary = new List<Tuple<string, string>>();
                
                // This is an exact, case-sensitive string match. Any other value, including null,
                // gets the second header and the two-column layout throughout.
                if(applicationName == "BRIVOLIO")
                {
                    dictionary.Add(new Tuple<string, string>("<center><b>Harborview Assurance Corp.<br>100 Example Street, Springfield, ST 00000<br>1-800-555-0100<br>www.harborview.example</b><center>", "header"));
                }
                else
                {
                    dictionary.Add(new Tuple<string, string>("<center><b>Sample Mutual Assurance<br>100 Example Street, Springfield, ST 00000<br>1-800-555-0199<br>www.samplemutual.example</b><center>", "header"));
                }
                // The middle name is joined with non-breaking spaces on both sides. An empty
                // middle name therefore leaves two spaces between the first and last names.
                dictionary.Add(new Tuple<string, string>("Prepared For:<b>" + policyXML.NameInfo[0].FirstName + "&nbsp;" + policyXML.NameInfo[0].MiddleName + "&nbsp;" + policyXML.NameInfo[0].LastName + "<b>", "label"));
                // BirthDate.Value throws if the date is null. The format has no leading zeros, so
                // 7 March 1980 prints as 3/7/1980.
                dictionary.Add(new Tuple<string, string>("Birth Date:<b>" + policyXML.NameInfo[0].BirthDate.Value.ToString("M/d/yyyy") + "<b>", "label"));
                dictionary.Add(new Tuple<string, string>("Gender:<b>" + policyXML.NameInfo[0].Gender + "<b>", "label"));
                // The flag is compared with the exact string "True". When it matches, a second
                // NameInfo entry is required for the spouse's name, birth date and gender.
                if (policyXML.PolicyControl.Spouse == "True")
                {
                    dictionary.Add(new Tuple<string, string>("Prepared For:<b>" + policyXML.NameInfo[1].FirstName + "&nbsp;" + policyXML.NameInfo[1].MiddleName + "&nbsp;" + policyXML.NameInfo[1].LastName + "<b>", "label"));
                    dictionary.Add(new Tuple<string, string>("Birth Date:<b>" + policyXML.NameInfo[1].BirthDate.Value.ToString("M/d/yyyy") + "<b>", "label"));
                    dictionary.Add(new Tuple<string, string>("Gender:<b>" + policyXML.NameInfo[1].Gender + "<b>", "label"));
                }
                dictionary.Add(new Tuple<string, string>("State of Presentation:<b>" + policyXML.PolicyControl.IssueState + "</b>", "label"));
                // BRIVOLIO shows all four premium modes as table columns, so it prints no single
                // premium mode here.
                if (applicationName != "BRIVOLIO") {
                    dictionary.Add(new Tuple<string, string>("Premium Mode:<b>" + policyXML.PolicyControl.ModePremium + "</b>", "label"));
                }
                // The agent name on the policy is used unless it is an empty string. In that case
                // the logged-in agent's name is used, trimmed the same way.
                dictionary.Add(new Tuple<string, string>("Prepared By:<b>" + (policyXML.PolicyControl.AgentName != "" ? policyXML.PolicyControl.AgentName.Trim() : DRABEVOApp.LoginService.GetAgentName().Trim()) + "</b>", "label"));
                // BRIVOLIO pages use a five-column table (description and four modes). Other brands use
                // two columns (description and the chosen-mode premium). Every colspan below
                // follows this split.
                if(applicationName != "BRIVOLIO")
                {
                    // This opens the two-column table that stays open through all product
                    // sections. It is closed only by the totals row at the end.
                    dictionary.Add(new Tuple<string, string>("<p><table cellpadding='3'><tr><th>Benefit and Rider information</th><th>Premium</th></tr>" , "label"));
                    dictionary.Add(new Tuple<string, string>("<tr><td colspan=2><hr></td></tr>", "label"));
                } else 
                {
                    // This opens the five-column BRIVOLIO table. Its column order (annual,
                    // semi-annual, quarterly, monthly) matches the cell order of every premium row
                    // and of the totals row.
                    dictionary.Add(new Tuple<string, string>("<table><tr><th style='text-align:left'><b>Benefit and Rider information</b></th><th style='text-align:right'><b>Annual&nbsp;</b></th><th style='text-align:right'><b>Semi-Annual&nbsp;</b></th><th style='text-align:right'><b>Quarterly&nbsp;</b></th><th style='text-align:right'><b>Monthly Bank Draft</b></th></tr>", "label"));
                    dictionary.Add(new Tuple<string, string>("<tr id=\"hrline\"><td colspan=5><hr></td></tr>","label"));
                }

                // Products are rendered in the order of the list. An empty list gives only the
                // header rows and a totals row of zero.
                foreach (products dt in selectedProducts)
                {
                    // The plan list stays empty and selectedPlan stays blank for other brands.
                    // Both are reset for each product, so a plan label never carries over from the
                    // previous product.
                    List<BRIVOLIOPlanValues> productList = new List<BRIVOLIOPlanValues>();
                    string selectedPlan = string.Empty;
                    if (applicationName == "BRIVOLIO")
                    {
                        // The BRIVOLIO plan list for this product's category gives the plan labels used
                        // in the insured and spouse blocks.
                        productList = GetBRIVOLIOPlanValues(dt.category_id.ToString());
                    }
                    var hasCopyRiders = false;
                    // These category ids are compared against dt.category_id. Only categories
                    // outside this set get a bold plan-label row, while category 14 keeps its
                    // label for UITIR rows.
                    var products = new int[3] { 1, 2, 14 };
                    // The policy is looked up by product code. Its benefit lists, category id and
                    // descriptions drive the whole section below.
                    var policy = PolicyXMLHelper.GetPolicyByProduct(dt.product_code, policyXML);
                    if(applicationName != "BRIVOLIO")
                    {
                        // This is the product title row. In the BRIVOLIO form, the title cell is
                        // padded with one empty cell spanning the four premium columns.
                        dictionary.Add(new Tuple<string, string>("<tr><td colspan=2><b>" + policy.ProductDesc + "</b></td>", "label"));
                    } else
                    {
                        dictionary.Add(new Tuple<string, string>("<tr><td><b>" + policy.ProductDesc + "</b></td><td colspan=4>&nbsp;</td></tr>", "label"));
                    }
                    // Copy riders change the layout. Each insured benefit is merged with the
                    // spouse benefit that has the same description, and the separate spouse block
                    // further down is skipped for this product.
                    if (dbData.GetCategoryCopyRidersByProductCode(dt.product_code).ToArray().Count() > 0)
                        hasCopyRiders = true;
                    // A result of zero means the rows belong to the applicant. Any other value
                    // labels the section as dependents and numbers each benefit row.
                    var numIndividuals = DRABEVOApp.Database.CheckForMultipleIndividuals(dt.product_code);
                    // For dependents this is raised to 1 before the first row, so the rows read
                    // "Dependent 1", "Dependent 2", and so on.
                    var count = 0;
                    // If there is no insured benefit list, the insured heading, plan label and
                    // rows are all skipped. The spouse block can still run.
                    if (policy.BenefitInfoForInsured != null)
                    {
                        // The copy-rider heading takes priority over the numIndividuals check. A
                        // product with copy riders and a spouse list is always shown as "Applicant
                        // and Spouse".
                        if (hasCopyRiders && policy.BenefitInfoForSpouse != null)
                        {
                            if(applicationName != "BRIVOLIO") {
                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=2>Applicant and Spouse</td>", "label"));
                            } else 
                            {
                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=5>Applicant and Spouse</td>", "label"));
                            }
                        }
                        else if (numIndividuals == 0)
                        {
                            if(applicationName != "BRIVOLIO" ) {
                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=2>Applicant 1</td></tr>", "label"));
                            } else 
                            {
                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=5>Applicant 1</td></tr>", "label"));
                            }
                        }
                        else
                        {
                            if(applicationName != "BRIVOLIO")
                            {
                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=2>Dependent(s)</td>", "label"));
                            } else 
                            {
                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=5>Dependent(s)</td>", "label"));
                            }
                            // This raises count from 0 to 1 for the first numbered dependent row.
                            ++count;
                        }

                        if(applicationName == "BRIVOLIO")
                        {
                            // This applies to BRIVOLIO categories other than 1, 2 and 14. The plan
                            // label is found by matching the first insured benefit's amount, as
                            // text, to a plan's benefitAmount. If no plan matches, FirstOrDefault
                            // gives null and the label is blank.
                            if (!products.Contains(dt.category_id))
                            {
                                // This uses the amount of the first insured benefit, so the list
                                // must hold at least one entry here.
                                selectedPlan = productList.Where(p => p.benefitAmount == policy.BenefitInfoForInsured[0].BenefitAmount.ToString()).Select(p => p.selectedPlan).FirstOrDefault();
                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=2><b>" + selectedPlan + "</b></td>", "label"));
                            }
                            else if (policy.CategoryID == "14")
                            {
                                // Category 14 matches on the second insured benefit, so at least
                                // two entries are needed. No row is added here. The label is only
                                // attached later to UITIR benefit rows.
                                selectedPlan = productList.Where(p => p.benefitAmount == policy.BenefitInfoForInsured[1].BenefitAmount.ToString()).Select(p => p.selectedPlan).FirstOrDefault();
                            }
                        }
                        foreach (var benefit in policy.BenefitInfoForInsured)
                        {
                            // new decimal(0, 0, 0, false, 1) is zero written with one decimal
                            // place. Only benefits with a positive Premium are printed or counted,
                            // so zero-premium benefits drop out of both the rows and the totals.
                            if (benefit.Premium > new decimal(0, 0, 0, false, 1))
                            {
                                // This branch is tested before the brand, so it runs for BRIVOLIO
                                // products with copy riders too and writes two-cell rows for them.
                                if (hasCopyRiders && policy.BenefitInfoForSpouse != null)
                                {
                                    // The spouse benefit is paired with the insured one by exact
                                    // ProductDesc. If several match, the first is used.
                                    var portalOutputPolicyBenefitInfoBenefit = ((IEnumerable<PortalOutputPolicyBenefitInfoBenefit>)policy.BenefitInfoForSpouse).Where(p => p.ProductDesc == benefit.ProductDesc).FirstOrDefault();
                                    if (portalOutputPolicyBenefitInfoBenefit != null)
                                    {
                                        // The merged row shows the combined premium. For example,
                                        // an insured 10.00 plus a spouse 8.00 prints $18.00. Only
                                        // the spouse part is added here. The insured part is added
                                        // by the accumulation step after the row.
                                        dictionary.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + "</font></td><td><font>" + (portalOutputPolicyBenefitInfoBenefit.Premium + benefit.Premium).ToString("C2") + "</font></td></tr>", "label"));
                                        modePremium += portalOutputPolicyBenefitInfoBenefit.Premium;
                                    }
                                    else
                                        dictionary.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + "</font></td><td><font>" + benefit.Premium.ToString("C2") + "</font></td></tr>", "label"));
                                    // Benefit type "F" prints the stored amount directly. Type "U"
                                    // is converted from units to a currency amount below.
                                    if (benefit.BenefitType.ToString() == "F")
                                        dictionary.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + benefit.BenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
                                    if (benefit.BenefitType.ToString() == "U")
                                    {
                                        // The coverage id is cut at its first underscore, so
                                        // "ABC_spouse" is looked up as "ABC". This branch queries
                                        // DRABEVOApp.Database, while the other branches use the
                                        // dbData passed in.
                                        var benefitTypeAndUnitValue = DRABEVOApp.Database.GetBenefitTypeAndUnitValue(benefit.ProductId.Split('_')[0]);
                                        var unitBenefitAmount = (long)0;
                                        var unitValue = new decimal();
                                        if (benefitTypeAndUnitValue != null)
                                        {
                                            // If the lookup value does not parse, unitValue stays
                                            // 0 and the amount becomes 0.
                                            decimal.TryParse(benefitTypeAndUnitValue.group, out unitValue);
                                            // The cast to long drops any fraction. For example, 3
                                            // units at 1000.50 each gives 3001.5, which prints as
                                            // $3,001.00.
                                            unitBenefitAmount = (long)((decimal)benefit.BenefitAmount * unitValue);
                                        }
                                        // Amounts of 0 or 1 are not printed. This covers a missing
                                        // lookup or an unparsable unit value.
                                        if (unitBenefitAmount > 1)
                                            dictionary.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + unitBenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
                                    }

                                }
                                else if (applicationName != "BRIVOLIO")
                                {
                                    // This is the plain two-column path for other brands when no
                                    // copy-rider merge applies.
                                    if (numIndividuals == 0)
                                        dictionary.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + "</font></td><td><font>" + benefit.Premium.ToString("C2") + "</font></td></tr>", "label"));
                                    else
                                    {
                                        // The dependent number comes from count, which started at
                                        // 1 for this section. Each printed row advances it.
                                        dictionary.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + " for Dependent " + count.ToString() + " </font></td><td><font>" + benefit.Premium.ToString("C2") + "</font></td></tr>", "label"));
                                        ++count;
                                    }
                                    // This block repeats the "F" and "U" benefit-amount logic of
                                    // the copy-rider branch, but queries dbData.
                                    if (benefit.BenefitType.ToString() == "F")
                                        dictionary.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + benefit.BenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
                                    if (benefit.BenefitType.ToString() == "U")
                                    {
                                        var benefitTypeAndUnitValue = dbData.GetBenefitTypeAndUnitValue(benefit.ProductId.Split('_')[0]);
                                        var unitBenefitAmount = (long)0;
                                        var unitValue = new decimal();
                                        if (benefitTypeAndUnitValue != null)
                                        {
                                            decimal.TryParse(benefitTypeAndUnitValue.group, out unitValue);
                                            unitBenefitAmount = (long)((decimal)benefit.BenefitAmount * unitValue);
                                        }
                                        if (unitBenefitAmount > 1)
                                            dictionary.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + unitBenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
                                    }
                                    // Each of the four extension keys that is neither null nor
                                    // empty adds one description row. The description is looked up
                                    // by coverage id, key position (1 to 4), key value and issue
                                    // state.
                                    if (benefit.ExtKey1 != "" && benefit.ExtKey1 != null)
                                        dictionary.Add(new Tuple<string, string>("<tr><td><font>" + dbData.GetKeyDefDescription(benefit.ProductId, 1, benefit.ExtKey1, policyXML.PolicyControl.IssueState) + "</font></td><td></td></tr>", "label"));
                                    if (benefit.ExtKey2 != "" && benefit.ExtKey2 != null)
                                        dictionary.Add(new Tuple<string, string>("<tr><td><font>" + dbData.GetKeyDefDescription(benefit.ProductId, 2, benefit.ExtKey2, policyXML.PolicyControl.IssueState) + "</font></td><td></td></tr>", "label"));
                                    if (benefit.ExtKey3 != "" && benefit.ExtKey3 != null)
                                        dictionary.Add(new Tuple<string, string>("<tr><td><font>" + dbData.GetKeyDefDescription(benefit.ProductId, 3, benefit.ExtKey3, policyXML.PolicyControl.IssueState) + "</font></td><td></td></tr>", "label"));
                                    if (benefit.ExtKey4 != "" && benefit.ExtKey4 != null)
                                        dictionary.Add(new Tuple<string, string>("<tr><td><font>" + dbData.GetKeyDefDescription(benefit.ProductId, 4, benefit.ExtKey4, policyXML.PolicyControl.IssueState) + "</font></td><td></td></tr>", "label"));
                                } else 
                                {
                                    // The plan label is attached only to UITIR coverages in
                                    // category 14. Otherwise strVal is null, and joining null adds
                                    // nothing, so the description just gets a trailing space.
                                    var strVal = policy.CategoryID == "14" && benefit.ProductId.Contains("UITIR") ? selectedPlan : null;
                                    // For a coverage that is not modalized, the annual premium is
                                    // repeated in all four mode columns. The totals below are
                                    // summed the same way.
                                    if (!DRABEVOApp.Database.CheckIfModalizedByProductAndCoverageId(policy.ProductCode, benefit.ProductId))
                                    {
                                        // This non-modalized row never shows strVal, so the
                                        // category 14 plan label only appears on modalized UITIR
                                        // rows.
                                        dictionary.Add(new Tuple<string, string>("<tr><td>" + benefit.ProductDesc+"</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td></tr>", "label"));
                                    } else {
                                        // A modalized coverage shows its own premium for each
                                        // mode, in the same order as the header columns.
                                        dictionary.Add(new Tuple<string, string>("<tr><td>" + benefit.ProductDesc + " " + strVal + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.SemiAnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.QuarterlyPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.MonthlyPremium.ToString("C2") + "</td></tr>", "label"));
                                    }
                                    
                                    // BRIVOLIO detail rows span all five columns, so the amount
                                    // sits under the whole table width.
                                    if (benefit.BenefitType.ToString() == "F")
                                        dictionary.Add(new Tuple<string, string>("<tr><td colspan=5>Benefit Amount: " + benefit.BenefitAmount.ToString("C2") + "</td></tr>", "label"));
                                    if (benefit.BenefitType.ToString() == "U")
                                    {
                                        // This is the same units-to-amount conversion as in the
                                        // other branches. Truncation and the "greater than 1"
                                        // display rule are unchanged.
                                        var benefitTypeAndUnitValue = dbData.GetBenefitTypeAndUnitValue(benefit.ProductId.Split('_')[0]);
                                        var unitBenefitAmount = (long)0;
                                        var unitValue = new decimal();
                                        if (benefitTypeAndUnitValue != null)
                                        {
                                            decimal.TryParse(benefitTypeAndUnitValue.group, out unitValue);
                                            unitBenefitAmount = (long)((decimal)benefit.BenefitAmount * unitValue);
                                        }
                                        if (unitBenefitAmount > 1)
                                            dictionary.Add(new Tuple<string, string>("<tr><td colspan=5>Benefit Amount: " + unitBenefitAmount.ToString("C2") + "</td></tr>", "label"));
                                    }
                                    // The extension-key descriptions use the unchanged insured
                                    // coverage id. The spouse block strips "_spouse" before its
                                    // lookup.
                                    if (benefit.ExtKey1 != "" && benefit.ExtKey1 != null)
                                        dictionary.Add(new Tuple<string, string>("<tr><td colspan=5><font>" + dbData.GetKeyDefDescription(benefit.ProductId, 1, benefit.ExtKey1, policyXML.PolicyControl.IssueState) + "</font></td></tr>", "label"));
                                    if (benefit.ExtKey2 != "" && benefit.ExtKey2 != null)
                                        dictionary.Add(new Tuple<string, string>("<tr><td colspan=5><font>" + dbData.GetKeyDefDescription(benefit.ProductId, 2, benefit.ExtKey2, policyXML.PolicyControl.IssueState) + "</font></td></tr>", "label"));
                                    if (benefit.ExtKey3 != "" && benefit.ExtKey3 != null)
                                        dictionary.Add(new Tuple<string, string>("<tr><td colspan=5><font>" + dbData.GetKeyDefDescription(benefit.ProductId, 3, benefit.ExtKey3, policyXML.PolicyControl.IssueState) + "</font></td></tr>", "label"));
                                    if (benefit.ExtKey4 != "" && benefit.ExtKey4 != null)
                                        dictionary.Add(new Tuple<string, string>("<tr><td colspan=5><font>" + dbData.GetKeyDefDescription(benefit.ProductId, 4, benefit.ExtKey4, policyXML.PolicyControl.IssueState) + "</font></td></tr>", "label"));
                                }
                                // Totals are updated only after a benefit's rows are written, and
                                // only for benefits that passed the positive-premium check.
                                if (applicationName != "BRIVOLIO")
                                {
                                    modePremium += benefit.Premium;
                                }
                                else if (DRABEVOApp.Database.CheckIfModalizedByProductAndCoverageId(policy.ProductCode, benefit.ProductId))
                                {
                                    // For BRIVOLIO, modePremium holds the monthly bank draft total, not
                                    // a single chosen mode.
                                    brivolioAnnualPremium += benefit.AnnualPremium;
                                    brivolioSemiannualPremium += benefit.SemiAnnualPremium;
                                    brivolioQuarterlyPremium += benefit.QuarterlyPremium;
                                    modePremium += benefit.MonthlyPremium;
                                }
                                else
                                {
                                    // A non-modalized BRIVOLIO benefit has only an annual figure. That
                                    // same amount goes into every mode total, including
                                    // modePremium, which is the monthly column for BRIVOLIO. This
                                    // matches the row above, where AnnualPremium is printed in all
                                    // four columns.
                                    brivolioAnnualPremium += benefit.AnnualPremium;
                                    brivolioSemiannualPremium += benefit.AnnualPremium;
                                    brivolioQuarterlyPremium += benefit.AnnualPremium;
                                    modePremium = modePremium + benefit.AnnualPremium;
                                }
                            }
                        }
                    }
                    // The spouse block is skipped for copy-rider products, because their spouse
                    // premiums are already merged into the insured rows. Skipping it prevents the
                    // spouse premium from being counted twice.
                    if (policyXML.PolicyControl.Spouse == "True" && !hasCopyRiders)
                    {
                        // A full spouse benefit list takes priority. If there is none, a non-null
                        // ModePremiumSP still gives a one-row spouse premium.
                        if (policy.BenefitInfoForSpouse != null)
                        {
                            if (applicationName != "BRIVOLIO")
                            {
                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=2>Applicant 2/Spouse</td>", "label"));
                            }
                            else
                            {
                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=5>Applicant 2/Spouse</td>", "label"));
                            }
                            if (applicationName == "BRIVOLIO")
                            {
                                if (!products.Contains(dt.category_id))
                                {
                                    // This mirrors the insured plan-label lookup but uses the
                                    // first spouse benefit's amount. A missing match leaves a
                                    // blank bold label.
                                    selectedPlan = productList.Where(p => p.benefitAmount == policy.BenefitInfoForSpouse[0].BenefitAmount.ToString()).Select(p => p.selectedPlan).FirstOrDefault();
                                    dictionary.Add(new Tuple<string, string>("<tr><td colspan=2><b>" + selectedPlan + "</b></td>", "label"));
                                }
                                else if (policy.CategoryID == "14")
                                {
                                    // Category 14 again uses the second entry, here from the
                                    // spouse list, and only stores the label for UITIR rows.
                                    selectedPlan = productList.Where(p => p.benefitAmount == policy.BenefitInfoForSpouse[1].BenefitAmount.ToString()).Select(p => p.selectedPlan).FirstOrDefault();
                                }
                            }

                            foreach (var benefit in policy.BenefitInfoForSpouse)
                            {
                                // The same positive-premium check as for the insured applies, so
                                // zero-premium spouse coverages are neither printed nor totalled.
                                if (benefit.Premium > new decimal(0, 0, 0, false, 1))
                                {
                                    if (applicationName != "BRIVOLIO")
                                    {
                                        dictionary.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + "</font></td><td><font>" + benefit.Premium.ToString("C2") + "</font></td></tr>", "label"));
                                        if (benefit.BenefitType.ToString() == "F")
                                            dictionary.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + benefit.BenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
                                        if (benefit.BenefitType.ToString() == "U")
                                        {
                                            // The unit lookup key is the part before the first
                                            // underscore, which already drops a "_spouse" suffix.
                                            var benefitTypeAndUnitValue = dbData.GetBenefitTypeAndUnitValue(benefit.ProductId.Split('_')[0]);
                                            var unitBenefitAmount = (long)0;
                                            var unitValue = new decimal();
                                            if (benefitTypeAndUnitValue != null)
                                            {
                                                decimal.TryParse(benefitTypeAndUnitValue.group, out unitValue);
                                                unitBenefitAmount = (long)((decimal)benefit.BenefitAmount * unitValue);
                                            }
                                            if (unitBenefitAmount > 1)
                                                dictionary.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + unitBenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
                                        }
                                        // "_spouse" is removed from anywhere in the coverage id,
                                        // so the spouse coverage uses the extension-key
                                        // definitions of the matching insured coverage.
                                        if (benefit.ExtKey1 != "" && benefit.ExtKey1 != null)
                                            dictionary.Add(new Tuple<string, string>("<tr><td><font>" + dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 1, benefit.ExtKey1, policyXML.PolicyControl.IssueState) + "</font></td><td></td></tr>", "label"));
                                        if (benefit.ExtKey2 != "" && benefit.ExtKey2 != null)
                                            dictionary.Add(new Tuple<string, string>("<tr><td><font>" + dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 2, benefit.ExtKey2, policyXML.PolicyControl.IssueState) + "</font></td><td></td></tr>", "label"));
                                        if (benefit.ExtKey3 != "" && benefit.ExtKey3 != null)
                                            dictionary.Add(new Tuple<string, string>("<tr><td><font>" + dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 3, benefit.ExtKey3, policyXML.PolicyControl.IssueState) + "</font></td><td></td></tr>", "label"));
                                        if (benefit.ExtKey4 != "" && benefit.ExtKey4 != null)
                                            dictionary.Add(new Tuple<string, string>("<tr><td><font>" + dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 4, benefit.ExtKey4, policyXML.PolicyControl.IssueState) + "</font></td><td></td></tr>", "label"));
                                    }
                                    else 
                                    {
                                        // The plan label rule is the same as for the insured side,
                                        // using the selectedPlan found from the spouse list.
                                        string strVal = policy.CategoryID == "14" && benefit.ProductId.Contains("UITIR") ? selectedPlan : null;
                                        // As on the insured side, a non-modalized spouse coverage
                                        // repeats its annual premium in every column.
                                        if (!DRABEVOApp.Database.CheckIfModalizedByProductAndCoverageId(policy.ProductCode, benefit.ProductId))
                                        {
                                            dictionary.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc +"</font></td><td style=\"text-align:right\"><font>" +benefit.AnnualPremium.ToString("C2") + "</font></td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td></tr>", "label"));
                                        }
                                        else
                                        {
                                            dictionary.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + " " + strVal + "</font></td><td style=\"text-align:right\"><font>" + benefit.AnnualPremium.ToString("C2") + "</font></td><td style=\"text-align:right\">" + benefit.SemiAnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.QuarterlyPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.MonthlyPremium.ToString("C2") + "</td></tr>", "label"));
                                        }

                                        if (benefit.BenefitType.ToString() == "F")
                                            dictionary.Add(new Tuple<string, string>("<tr><td colspan=5>Benefit Amount: " + benefit.BenefitAmount.ToString("C2") + "</td></tr>", "label"));
                                        if (benefit.BenefitType.ToString() == "U")
                                        {
                                            var benefitTypeAndUnitValue = dbData.GetBenefitTypeAndUnitValue(benefit.ProductId.Split('_')[0]);
                                            var unitBenefitAmount = (long)0;
                                            var unitValue = new decimal();
                                            if (benefitTypeAndUnitValue != null)
                                            {
                                                decimal.TryParse(benefitTypeAndUnitValue.group, out unitValue);
                                                unitBenefitAmount = (long)((decimal)benefit.BenefitAmount * unitValue);
                                            }
                                            if (unitBenefitAmount > 1)
                                                dictionary.Add(new Tuple<string, string>("<tr><td colspan=5>Benefit Amount: " + unitBenefitAmount.ToString("C2") + "</td></tr>", "label"));
                                        }
                                        if (benefit.ExtKey1 != "" && benefit.ExtKey1 != null)
                                            dictionary.Add(new Tuple<string, string>("<tr><td colspan=5><font>" + dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 1, benefit.ExtKey1, policyXML.PolicyControl.IssueState) + "</font></td></tr>", "label"));
                                        if (benefit.ExtKey2 != "" && benefit.ExtKey2 != null)
                                            dictionary.Add(new Tuple<string, string>("<tr><td colspan=5><font>" + dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 2, benefit.ExtKey2, policyXML.PolicyControl.IssueState) + "</font></td></tr>", "label"));
                                        if (benefit.ExtKey3 != "" && benefit.ExtKey3 != null)
                                            dictionary.Add(new Tuple<string, string>("<tr><td colspan=5><font>" + dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 3, benefit.ExtKey3, policyXML.PolicyControl.IssueState) + "</font></td></tr>", "label"));
                                        if (benefit.ExtKey4 != "" && benefit.ExtKey4 != null)
                                            dictionary.Add(new Tuple<string, string>("<tr><td colspan=5><font>" + dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 4, benefit.ExtKey4, policyXML.PolicyControl.IssueState) + "</font></td></tr>", "label"));
                                    }

                                    // Spouse BRIVOLIO premiums are kept in separate accumulators. They
                                    // are merged with the insured sums only when the totals row is
                                    // built.
                                    if (applicationName != "BRIVOLIO")
                                    {
                                        // For other brands, spouse premiums join the same single
                                        // total as the insured premiums.
                                        modePremium += benefit.Premium;
                                    } else 
                                    {
                                        annualPremium += benefit.AnnualPremium;
                                        semiannualPremium += benefit.SemiAnnualPremium;
                                        quarterlyPremium += benefit.QuarterlyPremium;
                                        brivolioModalizedSSLPrem += benefit.MonthlyPremium;
                                    }
                                }
                            }
                        }
                        else if (policy.ModePremiumSP != null)
                        {
                            // The "C" format uses the current culture's currency pattern, not the
                            // fixed two decimals of "C2". This row has two cells even in the
                            // five-column BRIVOLIO table.
                            dictionary.Add(new Tuple<string, string>("<tr><td>Spouse Premium</td><td>" + Convert.ToDecimal(policy.ModePremiumSP).ToString("C") + "</td></tr>", "label"));
                            // The summary spouse premium is added to modePremium for every brand.
                            // For BRIVOLIO that puts it into the monthly column total.
                            modePremium += Convert.ToDecimal(policy.ModePremiumSP);
                        }
                    }
                }
                // These start at zero and are only filled for BRIVOLIO. Other brands print modePremium
                // as their single total.
                var totalAnnualPremium = new decimal(0, 0, 0, false, 1);
                var totalSemiannualPremium = new decimal(0, 0, 0, false, 1);
                var totalQuarterlyPremium = new decimal(0, 0, 0, false, 1);
                var totalMonthlySSLPremium = new decimal(0, 0, 0, false, 1);
                if (applicationName == "BRIVOLIO")
                {
                    // The BRIVOLIO totals have two parts: the insured and copy-rider accumulators
                    // (brivolio*) plus the spouse accumulators. The monthly column adds modePremium,
                    // which for BRIVOLIO holds the insured monthly sums, to the spouse monthly sums.
                    // For example, insured monthly 20.00 plus spouse monthly 15.00 gives a monthly
                    // total of 35.00.
                    totalAnnualPremium = brivolioAnnualPremium + annualPremium;
                    totalSemiannualPremium = brivolioSemiannualPremium + semiannualPremium;
                    totalQuarterlyPremium = brivolioQuarterlyPremium + quarterlyPremium;
                    totalMonthlySSLPremium = modePremium + brivolioModalizedSSLPrem;
                    // This row also closes the table opened before the product loop. Its four
                    // amounts follow the header column order.
                    dictionary.Add(new Tuple<string, string>("<tr><td><b><b>Total Premium</b></b></td><td style=\"text-align:right\"><b>" + totalAnnualPremium.ToString("C2") + "</b></td><td style=\"text-align:right\"><b>" + totalSemiannualPremium.ToString("C2") + "</b></td><td style=\"text-align:right\"><b>" + totalQuarterlyPremium.ToString("C2") + "</b></td><td style=\"text-align:right\"><b>" + totalMonthlySSLPremium.ToString("C2") + "</b></td></tr></table>", "label"));
                    dictionary.Add(new Tuple<string, string>("<i>Congratulations on your wise choice of selecting Harborview Assurance Corp. Please refer to our sales brochure for a complete description of the plan benefits, including exclusions and limitations</i>", "header"));
                } else
                {
                    // The two-column total is modePremium alone, and this row closes the table.
                    dictionary.Add(new Tuple<string, string>("<tr><td><b><b>Total Premium</b></b></td><td>" + modePremium.ToString("C2") + "</td></tr></table>", "label"));
                    dictionary.Add(new Tuple<string, string>("<p><i>Congratulations on your wise choice of selecting Sample Mutual. Please refer to our sales brochure for a complete description of the plan benefits, including exclusions and limitations</i>", "header"));
                }
                // The date comes from the device's local clock at the time of printing and uses
                // the same M/d/yyyy format as the birth dates.
                dictionary.Add(new Tuple<string, string>("<p>Date Prepared:" + DateTime.Now.ToString("M/d/yyyy"), "label"));
                var jarray = new List<JObject>();
                // Each collected row becomes one JSON object. question_id is its list position
                // from 0, all rows share section_id 1 and are visible, and the control type is
                // copied from Item2.
                for (var index = 0; index < dictionary.Count; ++index)
                {
                    var _object = new JObject();
                    _object.Add("question_id", (JToken)index);
                    _object.Add("section_id", (JToken)1);
                    _object.Add("isVisible", (JToken)true);
                    _object.Add("question_text", (JToken)dictionary[index].Item1);
                    _object.Add("control_type", (JToken)dictionary[index].Item2);
                    jarray.Add(_object);
                }
                // The whole list is serialized as one compact JSON array with no line breaks. This
                // fits the plain text replacement that follows.
                var input = JsonConvert.SerializeObject(jarray, Formatting.None);
                // The template is loaded by name. Every literal occurrence of the text
                // "GetAppData()" is then replaced with the JSON array, so the page carries the
                // data inline.
                page = new Config().GetHtml("PDFPrintPage");
                page = page.Replace("GetAppData()", input);

                // Quotes from the UWP source switch the template flag and relabel the email action
                // as a download. The BRIVOLIO flag is switched only on this path.
                if(policyXML.PolicySource == "UWP")
                {
                    // Both replacements are plain text matches. They change nothing if the
                    // template does not contain exactly "NotUWP=true" or "Email Quote".
                    page = page.Replace("NotUWP=true", "NotUWP=false").Replace("Email Quote", "Download Quote");
                    if(applicationName == "BRIVOLIO")
                    {
                        // The IsBRIVOLIO template flag is set only for UWP quotes. Other sources
                        // keep whatever value the template holds.
                        page = page.Replace("IsBRIVOLIO=false", "IsBRIVOLIO=true");
                    }
                }
                return page;
            }
            catch (Exception ex)
            {
                // Any exception is logged under this label, and an empty page is returned in place
                // of a partial one.
                DRABEVOApp.LogMessage("ProductsPage.PrintQuote()", ex);
                return "";
            }
        }
      
    }
}
