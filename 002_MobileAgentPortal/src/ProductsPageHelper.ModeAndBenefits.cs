/*
 * Handles product-page requests that arrive from the web page as JSON strings and answers them
 * with JavaScript: switching the premium mode, dropping a selected benefit, and loading a
 * product's benefit list. UpdateMode and GetBenefits query the database object, adjust the shared
 * PortalOutputPolicy, and build a script string. That script goes to the page through the callback
 * when a web view is given, or else is left in the static ExecuteJS property for the caller to
 * run. RemoveBenefitFromXml changes only the BenefitInfo arrays on the policy, so a later mode
 * change prices just the benefits still in them. Each of the three methods logs and swallows any
 * exception.
 */
using TelraNo;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
namespace MobileAgentPortal
{
    public static partial class ProductsPageHelper
    {
        /// <summary>
        /// Working copy of the insured benefit array, used only by the insured branch of
        /// RemoveBenefitFromXml; being static, it keeps the last list built until the next call
        /// replaces it.
        /// </summary>
        private static List<PortalOutputPolicyBenefitInfoBenefit> lstBenInfo;
        /// <summary>
        /// Holds the finished script when a method is called with a null web view, so the caller
        /// can run it itself; every such call overwrites the previous value.
        /// </summary>
        public static string ExecuteJS { get; set; }
        /// <summary>
        /// Recomputes the premiums shown for one product after the mode dropdown changes. It writes
        /// the new mode into the policy, refreshes fee and dues labels, switches each modalized
        /// benefit's Premium to the matching per-mode amount, and keeps running insured and spouse
        /// totals. It then sends ShowQuoteAmountOnModeChange with parallel label and amount lists,
        /// followed by the label and category-total scripts.
        /// </summary>
        public static void UpdateMode(string data, object hybridWebView, PortalOutputPolicy policyXML, List<JObject> benefitsList, DRABEVODatabase dbData, IPageCallback pageCallback,
            Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childBenefits = null)
        {
            // Any failure, including a missing or too-short mode string reaching Substring, is
            // logged below and no script is produced.
            try
            {
                JObject param = JObject.Parse(data);
                decimal dueAmount = Convert.ToDecimal(0);
                // The full mode text, for example "Quarterly"; later code uses both its lower-case
                // form and its first letter ("Q").
                var modal = (string)param["Modal Select"];

                // Stored before GetBenefits is called, because that call derives its mode letter
                // from PolicyControl.ModePremium.
                policyXML.PolicyControl.ModePremium = modal;

                PortalOutputPoliciesPolicy Policy = PolicyXMLHelper.GetPolicyByProduct((string)param["product_code"], policyXML);

                //for mode change -  need to pass child benefits as this method will call getbenefitamount which will fetch recurrence amount from list of childbenefits to calculate total amount
                benefitsList = dbData.GetBenefits((string)param["product_code"], policyXML.PolicyControl.IssueState, 0,
                    policyXML.PolicyControl.ModePremium.Substring(0, 1), policyXML, childBenefits, DRABEVOApp.Agent);

                string lbl = "";
                var lstDueAmt = new List<JObject>();
                JObject dueAmt = null;
                // Rows without an id are skipped; only fee and dues rows are repriced here.
                foreach (JObject jobj in benefitsList.Where(p => p["id"] != null))
                {
                    if (!string.IsNullOrWhiteSpace((string)jobj["display_name"]))
                    {
                        // The match is case-sensitive, so "fee" in lower case would not qualify.
                        if (((string)jobj["display_name"]).Contains("Fee") || ((string)jobj["display_name"]).Contains("Dues"))
                        {
                            lbl = (string)jobj["id"];
                            // The "_spouse" suffix is stripped so that the base coverage id is
                            // looked up for both applicants.
                            if (dbData.CheckIfModalizedByProductAndCoverageId((string)jobj["product_code"], lbl.Replace("_spouse", "")))
                            {
                                // The amount is priced with the first letter of the new mode; for
                                // example "Semi-Annual" passes "S".
                                dueAmount = dbData.GetBenefitAmount(lbl.Replace("_spouse", ""), string.Empty,
                                    modal.Substring(0, 1), (string)param["product_code"], policyXML, null, 0, null, string.Empty,
                                    string.Empty, string.Empty, 0.0m, Policy, null, "{}");
                                // dueAmt holds the row with question_value replaced by the newly
                                // priced amount, which the label script below reads.
                                dueAmt = JObject.FromObject(jobj);
                                dueAmt["question_value"] = dueAmount.ToString();
                                lstDueAmt.Add(dueAmt);
                            }
                        }
                    }
                }

                // This local hides the static ExecuteJS property, which is why the end of the
                // method assigns the property through the class name.
                string ExecuteJS = "";

                foreach (JObject obj in lstDueAmt)
                {
                    // Each fee row updates two labels: the base id and the same id with "_spouse"
                    // added.
                    ExecuteJS += "$('#lblfldamt" + (string)obj["id"] + "').text(CurrencyFormatted(" + (string)obj["question_value"] + "));";
                    ExecuteJS += "$('#lblfldamt" + (string)obj["id"] + "_spouse').text(CurrencyFormatted(" + (string)obj["question_value"] + "));";
                }

                //Handle ShowQuoteAmount

                List<KeyValuePair<string, string>> lstLabel = new List<KeyValuePair<string, string>>()
            , lstAmt = new List<KeyValuePair<string, string>>();
                // Fetched again so that the loop below works on the policy's current benefit
                // arrays.
                Policy = PolicyXMLHelper.GetPolicyByProduct((string)param["product_code"], policyXML);

                string totalScript = "";
                if (Policy != null && Policy.BenefitInfoForInsured != null)
                {
                    decimal premiumAmt = 0, premiumAmtSpouse = 0;
                    // True when the product has at least one copy-rider category row; spouse
                    // amounts are merged into the insured totals only in that case.
                    bool IsSpouseBenefitExist = dbData.GetCategoryCopyRidersByProductCode((string)param["product_code"]).ToArray().Count() > 0;

                    for (int i = 0; i < Policy.BenefitInfoForInsured.Length; i++)
                    {
                        PortalOutputPolicyBenefitInfoBenefit benefit = Policy.BenefitInfoForInsured[i];
                        // The spouse counterpart is the spouse benefit whose ProductId, with
                        // "_spouse" removed, equals the insured ProductId; null when there is
                        // none.
                        PortalOutputPolicyBenefitInfoBenefit benefitSpouse = Policy.BenefitInfoForSpouse == null ? null : Policy.BenefitInfoForSpouse.Where(p => p.ProductId.Replace("_spouse", "") == benefit.ProductId).FirstOrDefault();

                        bool exists = false;
                        string productIdCov = "";
                        // An id such as "ABC_CF_2" is also checked by its part before "_CF_", here
                        // "ABC", and counts as modalized if either check passes.
                        if (benefit.ProductId.Contains("_CF_"))
                        {
                            productIdCov = benefit.ProductId.Split(new string[] { "_CF_" }, StringSplitOptions.None)[0];
                            if (dbData.CheckIfModalizedByProductAndCoverageId(Policy.ProductCode, productIdCov))
                            {
                                exists = true;
                            }
                        }



                        // The coverage key is rebuilt from the id: "KD_ABC_DEF-1" becomes "ABC DEF
                        // 1". Unmodalized benefits are left out of both lists entirely.
                        if (dbData.CheckIfModalizedByProductAndCoverageId(Policy.ProductCode, benefit.ProductId.Replace("KD_", "").Replace("_", " ").Replace("-", " ")) || exists)
                        {
                            // The comparison is case-insensitive, so "Monthly Credit Card" picks
                            // the monthly amount. A mode matching no case leaves Premium as it
                            // was, and that earlier value is still added to the total.
                            switch (modal.ToLower())
                            {
                                case "monthly":
                                case "monthly credit card":
                                    benefit.Premium = benefit.MonthlyPremium;
                                    break;
                                case "quarterly":
                                    benefit.Premium = benefit.QuarterlyPremium;
                                    break;
                                case "semi-annual":
                                    benefit.Premium = benefit.SemiAnnualPremium;
                                    break;
                                case "annual":
                                    benefit.Premium = benefit.AnnualPremium;
                                    break;
                            }
                            // premiumAmt is a running sum, so ModePremiumIN ends the loop holding
                            // the insured total for the new mode.
                            premiumAmt += benefit.Premium;
                            Policy.ModePremiumIN = premiumAmt.ToString(); // calculate the modalized total

                            //code for annualized
                            #region "Calculate Category Total for Annualized Rider Premiums"
                            if (benefitSpouse != null && IsSpouseBenefitExist != false)
                            {
                                // The same per-mode selection is applied to the spouse counterpart
                                // so that both applicants share one mode.
                                switch (modal.ToLower())
                                {
                                    case "monthly":
                                    case "monthly credit card":
                                        benefitSpouse.Premium = benefitSpouse.MonthlyPremium;
                                        break;
                                    case "quarterly":
                                        benefitSpouse.Premium = benefitSpouse.QuarterlyPremium;
                                        break;
                                    case "semi-annual":
                                        benefitSpouse.Premium = benefitSpouse.SemiAnnualPremium;
                                        break;
                                    case "annual":
                                        benefitSpouse.Premium = benefitSpouse.AnnualPremium;
                                        break;
                                }

                                premiumAmtSpouse += benefitSpouse.Premium;
                                Policy.ModePremiumSP = premiumAmtSpouse.ToString(); // calculate the modalized total
                                // The amount entry for this benefit is the insured and spouse
                                // premiums combined, for example 10 + 8 gives "18".
                                lstAmt.Add(new KeyValuePair<string, string>("amt", (benefit.Premium + benefitSpouse.Premium).ToString()));
                                // The totals are cumulative. With insured premiums 10 then 5 and
                                // spouse premiums 8 then 4, the second call reads Applicant 1
                                // $15.00 + Applicant 2 $12.00 = $27.00; the "C" format follows the
                                // current culture.
                                string summaryScript = (string)param["catName"] + " Total, Applicant 1:" + premiumAmt.ToString("C") + " + Applicant 2:" + premiumAmtSpouse.ToString("C") + " = " + (premiumAmt + premiumAmtSpouse).ToString("C");
                                // A ChangeTotals call is appended for every matched pair against
                                // the same selector, so the last one leaves the final totals on
                                // the page. The C# literal "\\\\" emits two backslashes, which the
                                // JavaScript string reduces to one escape backslash in the
                                // selector.
                                totalScript += "ChangeTotals('" + summaryScript + "', '#cattotal\\\\" + (string)param["contId"] + "',0);";
                            }
                            else
                            {
                                // Without a spouse counterpart, or when the product has no copy
                                // riders, the entry is the insured premium alone.
                                lstAmt.Add(new KeyValuePair<string, string>("amt", benefit.Premium.ToString()));
                            }
                            #endregion
                            // Labels are added in step with amounts, so index n in both lists
                            // describes the same benefit.
                            lstLabel.Add(new KeyValuePair<string, string>("lbl", benefit.QuoteLabel));


                        }
                    }
                }


                #region "for SPOUSE "
                // Spouse benefits get entries of their own here as well, in addition to any
                // combined amounts added in the insured loop above.
                if (Policy != null && Policy.BenefitInfoForSpouse != null)
                {
                    for (int i = 0; i < Policy.BenefitInfoForSpouse.Length; i++)
                    {
                        PortalOutputPolicyBenefitInfoBenefit benefit = Policy.BenefitInfoForSpouse[i];
                        bool exists = false;
                        string productIdCov = "";
                        if (benefit.ProductId.Contains("_CF_"))
                        {
                            productIdCov = benefit.ProductId.Split(new string[] { "_CF_" }, StringSplitOptions.None)[0];
                            if (dbData.CheckIfModalizedByProductAndCoverageId(Policy.ProductCode, productIdCov))
                            {
                                exists = true;
                            }
                        }
                        // The key is built as in the insured loop, after first removing "_spouse":
                        // "KD_ABC_spouse" becomes "ABC".
                        if (dbData.CheckIfModalizedByProductAndCoverageId(Policy.ProductCode, benefit.ProductId.Replace("_spouse", "").Replace("KD_", "").Replace("_", " ").Replace("-", " ")) || exists)
                        {
                            switch (modal.ToLower())
                            {
                                case "monthly":
                                case "monthly credit card":
                                    benefit.Premium = benefit.MonthlyPremium;
                                    break;
                                case "quarterly":
                                    benefit.Premium = benefit.QuarterlyPremium;
                                    break;
                                case "semi-annual":
                                    benefit.Premium = benefit.SemiAnnualPremium;
                                    break;
                                case "annual":
                                    benefit.Premium = benefit.AnnualPremium;
                                    break;
                            }
                            lstAmt.Add(new KeyValuePair<string, string>("amt", benefit.Premium.ToString()));
                            lstLabel.Add(new KeyValuePair<string, string>("lbl", benefit.QuoteLabel));
                        }
                    }
                }
                #endregion
                // Newtonsoft writes each KeyValuePair as an object with Key and Value properties,
                // so the page receives arrays such as [{"Key":"lbl","Value":"..."}].
                string outsJson = Newtonsoft.Json.JsonConvert.SerializeObject(lstLabel);
                string outsJson2 = Newtonsoft.Json.JsonConvert.SerializeObject(lstAmt);


                // The category total scripts run after the fee label updates.
                ExecuteJS += totalScript;

                if (hybridWebView != null)
                {
                    // catName and contId are placed inside single quotes without escaping, so
                    // values containing a quote change the generated script.
                    pageCallback.addJSScript(hybridWebView, "ShowQuoteAmountOnModeChange(" + outsJson + ", " + outsJson2 + ",'" + (string)param["catName"] + "','" + (string)param["contId"] + "');" + " " + ExecuteJS);
                }
                else
                {
                    ProductsPageHelper.ExecuteJS = "ShowQuoteAmountOnModeChange(" + outsJson + ", " + outsJson2 + ",'" + (string)param["catName"] + "','" + (string)param["contId"] + "');" + " " + ExecuteJS;
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.UpdateMode()", ex);
            }
        }

        /// <summary>
        /// Drops one selected benefit, its child benefits and, for recurrence labels, every other
        /// recurrence benefit from the insured or spouse array of the product's policy. It then
        /// re-sorts that array by DisplayOrder. The page state is left alone.
        /// </summary>
        public static void RemoveBenefitFromXml(string data, PortalOutputPolicy policyXML)
        {
            try
            {
                string prodIdOfParent = "";
                JObject param = JObject.Parse(data);
                string prodid = (string)param["id"];
                string value = (string)param["value"];
                string amtLabel = (string)param["amtlbl"];

                //searched value is present in label and not exactly matching the amount + if label is of 'recurrence' type
                //not exactly matching the amount is due to rounding of 2 decimal for label and full amount for input field value of recurrenece lable

                PortalOutputPoliciesPolicy exists = PolicyXMLHelper.GetPolicyByProduct((string)param["product_code"], policyXML);

                // Returns quietly when the policy has no entry for the product code.
                if (exists == null)
                {
                    return;
                }

                var indexes = new List<int>();
                // The "_spouse" suffix on the id decides which applicant's array is edited.
                if (prodid.Contains("_spouse"))
                {
                    if (exists.BenefitInfoForSpouse == null)
                    {
                        return;
                    }

                    var exist = exists.BenefitInfoForSpouse.ToList();

                    foreach (var bn in exist)
                    {

                        // A spouse benefit matches on its exact id together with a BenefitAmount
                        // whose string form equals the posted value, or on its quote label alone.
                        if ((bn.ProductId == prodid && bn.BenefitAmount.ToString() == value) || bn.QuoteLabel == amtLabel)
                        {
                            indexes.Add(exist.IndexOf(bn));
                            var prem = Convert.ToDecimal(bn.Premium);
                            // When several benefits match, the last one's ProductId is used as the
                            // parent whose children are removed next.
                            prodIdOfParent = bn.ProductId;
                        }
                    }

                    // Children of the matched parent are removed before the recorded indexes are
                    // applied.
                    exist.RemoveAll(w => w.ParentProductId == prodIdOfParent);
                    if (indexes.Count > 0)
                    {
                        for (int i = 0; i < indexes.Count; i++)
                        {
                            // Indexes were recorded before any removal, so after the first
                            // RemoveAt each later index is lowered by the number already removed
                            // to follow the shifted list.
                            indexes[i] -= i;
                            exist.RemoveAt(indexes[i]);
                        }
                    }

                    //if a child benefit is selected afterwards
                    exist.RemoveAll(w => w.ParentProductId == (string)param["id"]);

                    //after removing the rec benefit -- we need to remove ALL recurrence benfits that are present in other catogories and still in the selected list
                    if (amtLabel.ToLower().Contains("recurrence"))
                    {
                        // Any other benefit whose description contains "recurrence" goes as well;
                        // only the one carrying the posted label is kept.
                        exist.RemoveAll(w => w.ProductDesc.ToLower().Contains("recurrence") && w.QuoteLabel != amtLabel);
                    }

                    // Re-sorting by DisplayOrder lets the array be rebuilt in display order
                    // whatever order the removals left.
                    exists.BenefitInfoForSpouse = exist.OrderBy(o => o.DisplayOrder).ToArray();


                    if (exists.BenefitInfoForSpouse.Length < 1)
                    {
                        // With no spouse benefits left, the policy's Spouse flag is set to the
                        // string "False".
                        exists.Spouse = "False";
                    }
                }
                else
                {
                    if (exists.BenefitInfoForInsured == null)
                    {
                        return;
                    }

                    lstBenInfo = exists.BenefitInfoForInsured.ToList();

                    foreach (var bn in lstBenInfo)
                    {
                        // On the insured side a benefit matches on its quote label alone; the
                        // posted id and value are not compared.
                        if (bn.QuoteLabel == amtLabel)
                        {
                            indexes.Add(lstBenInfo.IndexOf(bn));
                            var prem = Convert.ToDecimal(bn.Premium);
                            prodIdOfParent = bn.ProductId;
                        }
                    }

                    lstBenInfo.RemoveAll(w => w.ParentProductId == prodIdOfParent);
                    if (indexes.Count > 0)
                    {
                        for (int i = 0; i < indexes.Count; i++)
                        {
                            // The same shift as in the spouse branch: with recorded indexes 2 and
                            // 5, the removals happen at 2 and then at 4.
                            indexes[i] -= i;
                            lstBenInfo.RemoveAt(indexes[i]);
                        }
                    }

                    //if a child benefit is selected afterwards after deselecting the parent
                    lstBenInfo.RemoveAll(w => w.ParentProductId == (string)param["id"]);


                    //after removing the rec benefit -- we need to remove ALL recurrence benfits that are present in other catogories and still in the selected list
                    if (amtLabel.ToLower().Contains("recurrence"))
                    {
                        lstBenInfo.RemoveAll(w => w.ProductDesc.ToLower().Contains("recurrence") && w.QuoteLabel != amtLabel);
                    }

                    exists.BenefitInfoForInsured = lstBenInfo.OrderBy(o => o.DisplayOrder).ToArray();
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.RemoveBenefitFromXml()", ex);
            }
        }
        /// <summary>
        /// Loads the benefit rows for a product and sends them to GetBenefitData_Completed,
        /// together with the second applicant's rows, GI reasons, an optional zip-range script,
        /// button state, form number and EHealth ids. It returns an error message only when the
        /// second applicant is refused for a Med Supp product; otherwise it returns an empty
        /// string.
        /// </summary>
        public static string GetBenefits(string data, object hybridWebView, DRABEVODatabase dbData, List<JObject> benefitsList, PortalOutputPolicy policyXML, IPageCallback pageCallback)
        {
            string errorMsg = "";
            try
            {
                JObject param = JObject.Parse(data);
                var modal = (string)param["Modal Select"];

                // Level 0 asks for the first applicant's rows; the spouse rows below use level 1
                // with the same mode and child benefits.
                benefitsList = dbData.GetBenefits((string)param["product_code"], policyXML.PolicyControl.IssueState, 0, modal, policyXML, DRABEVOApp.ChildBenefits, DRABEVOApp.Agent);

                List<JObject> benefitsListForSpouse = new List<JObject>();


                // Rows flagged isDependent are pulled out, rebuilt by BuildJSONForDependentFields,
                // and reinserted as one block.
                var lstDependentFactors = benefitsList.Where(itm => (string)itm["isDependent"] == "true").ToList();
                if (lstDependentFactors.Count() > 0)
                {

                    benefitsList.RemoveAll(itm => (string)itm["isDependent"] == "true");
                    var insuredDependentList = BuildJSONForDependentFields(lstDependentFactors, policyXML.PolicyControl.IssueState, "", dbData);

                    string DependentId = Newtonsoft.Json.JsonConvert.SerializeObject(insuredDependentList);
                    bool IsAlreadyExecuted = false;
                    foreach (JObject det in insuredDependentList)
                    {
                        // The part of a rebuilt id before its first underscore names the row it
                        // belongs after; for example "ABC_x" is placed after the last row whose id
                        // is "ABC".
                        string checkPolicySuffix = ((string)det["id"]).Split('_')[0];
                        int listInsertIndex = benefitsList.FindLastIndex(itm => (string)itm["id"] == checkPolicySuffix);
                        // The whole rebuilt list is inserted once, at the first id that finds an
                        // anchor; if none does, the dependent rows are left out.
                        if (listInsertIndex >= 0 && !IsAlreadyExecuted)
                        {
                            benefitsList.InsertRange(listInsertIndex + 1, insuredDependentList);
                            IsAlreadyExecuted = true;
                        }
                    }
                }



                var listOfBenfits = benefitsList.ToArray();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(listOfBenfits);

                // The second applicant is handled only when a benefit with id "spouse" (in any
                // case) is offered.
                if (listOfBenfits.Any(b => b["id"].ToString().ToLower().Equals("spouse")))
                {

                    // NameInfo index 1 is the applicant whose age and birth date drive the spouse
                    // checks below.
                    decimal age = policyXML.NameInfo[1].AppAge;
                    string state = policyXML.PolicyControl.IssueState;
                    string productCode = (string)param["product_code"];
                    var productAgeRow = dbData.GetProductsByStateProductCode(state, productCode).ToArray();


                    // The age window compares the product's min and max ages with the issue age
                    // from DRABEVOApp.PolicyXML[0], not from the policyXML argument.
                    if (productAgeRow.Length > 0 && Convert.ToInt16(productAgeRow[0].min_age) <= DRABEVOApp.PolicyXML[0].NameInfo[1].IssueAgeForSubmission
                        && Convert.ToInt16(productAgeRow[0].max_age) >= DRABEVOApp.PolicyXML[0].NameInfo[1].IssueAgeForSubmission)
                    {
                        benefitsListForSpouse = dbData.GetBenefits(productCode, state, 1, modal, policyXML, DRABEVOApp.ChildBenefits, DRABEVOApp.Agent);


                        var lstDependentFactorsSpouce = benefitsListForSpouse != null ? benefitsListForSpouse.Where(itm => (string)itm["isDependent"] == "true").ToList() : null;

                        if (lstDependentFactorsSpouce != null && lstDependentFactorsSpouce.Count() > 0)
                        {
                            benefitsListForSpouse.RemoveAll(itm => (string)itm["isDependent"] == "true");
                            var DependentList = BuildJSONForDependentFields(lstDependentFactorsSpouce, policyXML.PolicyControl.IssueState, "", dbData);
                            string DependentId = Newtonsoft.Json.JsonConvert.SerializeObject(DependentList);
                            bool IsAlreadyExecuted = false;
                            foreach (JObject det in DependentList)
                            {
                                string checkPolicySuffix = ((string)det["id"]).Split('_')[0];
                                int listInsertIndex = benefitsListForSpouse.FindLastIndex(itm => (string)itm["id"] == checkPolicySuffix);
                                if (listInsertIndex >= 0 && !IsAlreadyExecuted)
                                {
                                    benefitsListForSpouse.InsertRange(listInsertIndex + 1, DependentList);
                                    IsAlreadyExecuted = true;
                                }
                            }
                        }

                        if (benefitsListForSpouse != null)
                        {
                            foreach (JObject spouseAdd in benefitsListForSpouse)
                            {
                                // Spouse rows are renamed so that their ids, and the page fields
                                // built from them, cannot clash with the insured rows.
                                spouseAdd["id"] = spouseAdd["id"]?.ToString() + "_spouse";
                                spouseAdd["desc"] = "Second Apllicant - " + spouseAdd["desc"]?.ToString();

                            }
                        }
                    }
                    //MACRA Validation
                    if (param["product_code"].ToString().StartsWith("MSG") || param["product_code"].ToString().StartsWith("MSC"))
                    {
                        // The Med Supp eligibility check runs only for a positive applicant age.
                        if (age > 0)
                        {
                            IEnumerable<ProductsByAgentState> Medsup = null;
                            // An issue date 94 to 184 days ahead of today uses the
                            // future-effective-date lookup; for example, 120 days ahead does, and
                            // 30 days ahead uses the plain lookup.
                            if ((policyXML.PolicyControl.IssuedDate - System.DateTime.Now.Date).Days > 93 && (policyXML.PolicyControl.IssuedDate - System.DateTime.Now.Date).Days <= 184)
                            {
                                Medsup = dbData.GetMedSupProductsByStateAgeFutureEffDate(policyXML.PolicyControl.IssueState, policyXML.NameInfo[1].IssueAge, policyXML.NameInfo[1].AppAge,
                                    (policyXML.PolicyControl.IssuedDate.Month == policyXML.NameInfo[1].BirthDate.Value.Month && policyXML.PolicyControl.IssuedDate.Day < policyXML.NameInfo[1].BirthDate.Value.Day) ? true : false).ToArray();
                            }
                            else
                            {
                                Medsup = dbData.GetMedSupProductsByStateAge(policyXML.PolicyControl.IssueState, policyXML.NameInfo[1].AppAge, false);
                            }

                            var Medsup2 = Medsup.Where(p => p.product_code == param["product_code"].ToString()).FirstOrDefault();

                            // No matching row means the product is not offered at this applicant's
                            // state and age.
                            if (Medsup2 == null)
                            {
                                // For birth dates inside the fixed range, the spouse row is
                                // removed from the insured list and the JSON is rebuilt, so the
                                // page no longer offers the second applicant.
                                if (policyXML.NameInfo[1].BirthDate >= new DateTime(1955, 1, 1) && policyXML.NameInfo[1].BirthDate <= new DateTime(1955, 12, 31))
                                {
                                    errorMsg = "Due to MACRA guidelines, the second applicant does not qualify for the selected plan.  Please create a separate quote for the second applicant in which the appropriate plans will be displayed.";
                                    int result = benefitsList.FindIndex(b => b["id"].ToString().ToLower().Equals("spouse"));
                                    benefitsList.RemoveAt(result);
                                    listOfBenfits = benefitsList.ToArray();
                                    json = Newtonsoft.Json.JsonConvert.SerializeObject(listOfBenfits);
                                }

                            }
                            else
                            {
                                if (policyXML.NameInfo[1].BirthDate >= new DateTime(1955, 1, 1) && policyXML.NameInfo[1].BirthDate <= new DateTime(1955, 12, 31))
                                {
                                    // When the product is offered, the same refusal applies if the
                                    // product code appears in the value of the EX_PROD constant.
                                    var configConst = dbData.GetConfigConstants("MACRA");
                                    if (configConst != null)
                                    {
                                        if (configConst.Where(a => a.const_name.ToUpper() == "EX_PROD").FirstOrDefault().const_value.Contains(productCode))
                                        {
                                            errorMsg = "Due to MACRA guidelines, the second applicant does not qualify for the selected plan.  Please create a separate quote for the second applicant in which the appropriate plans will be displayed.";
                                            int result = benefitsList.FindIndex(b => b["id"].ToString().ToLower().Equals("spouse"));
                                            benefitsList.RemoveAt(result);
                                            listOfBenfits = benefitsList.ToArray();
                                            json = Newtonsoft.Json.JsonConvert.SerializeObject(listOfBenfits);
                                        }
                                    }
                                }

                            }
                        }
                    }

                }

                // An empty spouse list serializes as "[]"; the spouse rows built above are still
                // sent even when the spouse entry was removed.
                string jsonSpouse = Newtonsoft.Json.JsonConvert.SerializeObject(benefitsListForSpouse?.ToArray());
                // Spouse rows are appended to the local list only, after json has been serialized,
                // so the JSON sent as the first argument carries no spouse rows.
                if (benefitsListForSpouse != null) { benefitsList.AddRange(benefitsListForSpouse); }

                string medsupPlus = String.Empty;
                string giCannedReasons = "[]";

                if (param["product_code"].ToString().StartsWith("MSG") || param["product_code"].ToString().StartsWith("MSC"))
                {
                    // Adds a second statement that assigns validZipCodeRange as an object literal
                    // built from the product's zip ranges.
                    medsupPlus = ";validZipCodeRange={" + GetValidZipCodesRange(param["product_code"].ToString(), policyXML, dbData) + "}";

                    giCannedReasons = Newtonsoft.Json.JsonConvert.SerializeObject(dbData.getGIinfo(policyXML.PolicyControl.IssueState));
                    // SerializeObject returns "null" for a null result, which is replaced by an
                    // empty array for the page.
                    if (giCannedReasons == "null")
                    {
                        giCannedReasons = "[]";
                    }
                }

                string ExecuteJS = string.Format("GetBenefitData_Completed({0},{1},'{2}',{3},{4})", json, (int)param["ID"], (string)param["product_code"], jsonSpouse, giCannedReasons);
                ExecuteJS += medsupPlus;

                //to show/hide napplice of state
                string prodCode = "";
                bool exist = false;
                List<string> existingProducts = new List<string>();

                // Collects every "select-cat" value that is not "none".
                foreach (KeyValuePair<string, JToken> entry in param)
                {
                    if (entry.Key.Contains("select-cat"))
                    {
                        if (entry.Value.ToString() != "none")
                        {
                            existingProducts.Add(entry.Value.ToString());
                        }
                    }
                }
                // exist ends false if any selected product contains "UST" or nothing is selected;
                // otherwise it ends true. For example, ["MSG1","UST2"] gives false.
                foreach (var loopProd in existingProducts)
                {
                    if (loopProd.Contains("UST"))
                    {
                        exist = false;
                        break;
                    }
                    else
                    {
                        exist = true;
                    }
                }

                // False passes this product code to DisableButton; true passes an empty string.
                if (!exist)
                {
                    prodCode = (string)param["product_code"];
                    ExecuteJS += string.Format(";DisableButton('{0}')", prodCode);
                }
                else
                {
                    prodCode = "";
                    ExecuteJS += string.Format(";DisableButton('{0}')", prodCode);
                }

                //NAPP or MODAP
                if (DRABEVOApp.ApplicationName == "BRIVOLIO" && "VA|".Split('|').ToList().Any(a => a.Equals(policyXML.PolicyControl.IssueState)))
                {
                    string formNum = dbData.GetApplFormByStateProductCode(policyXML.PolicyControl.IssueState, (string)param["product_code"]);
                    ExecuteJS += string.Format(";SetApplFormNumber('{0}')", formNum);
                    // The form number is also kept in the Xamarin.Forms application properties so
                    // that other pages can read it.
                    Application.Current.Properties["FormNumber"] = formNum;
                }

                //-- EHealthPartner benefits

                string ExecuteJS2 = "";

                if (param["product_code"].ToString().StartsWith("MAP") || param["product_code"].ToString().StartsWith("GAP"))
                {
                    // Applies only to agents whose code starts with one of the listed prefixes,
                    // compared case-insensitively.
                    if ("0116EH|011ipad2|011BB123|011CC123|011MOD19|011MODJJ|011MODLL".ToLower().Split('|').ToList().Any(a => DRABEVOApp.Agent.ToLower().StartsWith(a)))
                    {

                        string strSNF = "", strAmb = "", strCOH = "", strDBB = "";
                        // Only the insured rows are scanned; for each keyword, the last row that
                        // matches supplies the id.
                        foreach (JObject jobj in listOfBenfits)
                        {
                            if ((string)jobj["display_name"] != null)
                            {
                                if (((string)jobj["display_name"]).ToLower().Contains("daily benefit") || ((string)jobj["display_name"]).ToLower().Contains("daily hospital"))
                                {
                                    strDBB = (string)jobj["id"];
                                }

                                if (((string)jobj["display_name"]).ToLower().Contains("skilled nursing"))
                                {
                                    strSNF = (string)jobj["id"];

                                }
                                if (((string)jobj["display_name"]).ToLower().Contains("ambulance"))
                                {
                                    strAmb = (string)jobj["id"];
                                }
                                if (((string)jobj["display_name"]).ToLower().Contains("short duration") || ((string)jobj["display_name"]).ToLower().Contains("short stay"))
                                {
                                    strCOH = (string)jobj["id"];
                                }
                            }

                        }
                        // Ids not found stay empty strings in the call.
                        ExecuteJS2 = string.Format(";SetEHealthBenefits('{0}','{1}','{2}','{3}');", strDBB, strSNF, strAmb, strCOH);

                    }
                }

                //end

                if (hybridWebView != null)
                {
                    pageCallback.addJSScript(hybridWebView, ExecuteJS + ExecuteJS2);
                }
                else
                {
                    // The base script and the EHealth script are stored together, in the same
                    // order as when sent.
                    ProductsPageHelper.ExecuteJS = ExecuteJS + ExecuteJS2;
                }

                return errorMsg;
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.GetBenefits()", ex);
                // On failure the message set so far is returned, so a refusal found before the
                // exception still reaches the caller.
                return errorMsg;
            }
        }


    }
}
