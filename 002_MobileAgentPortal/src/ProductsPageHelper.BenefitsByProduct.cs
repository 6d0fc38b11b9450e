/*
 * Fills portal output policy objects from a quote form's JSON and from database product tables.
 * SetCHSHeightAndSmoker copies tobacco, underwriting class, height and weight onto a policy and
 * its name records for a fixed set of product categories. A caller-owned dictionary caches benefit
 * rows per product, and lookups in it return nothing until AddToBenefitsByProductDictionary has
 * filled that product. AddCombinedBenefitsToPortaloutput reads a parent coverage's
 * COMBINE_PREMIUM_WITH list, resolves each child coverage and its amount and key values, and hands
 * each new benefit to AddBenefitToPortalCollection. That method replaces any matching entry on the
 * insured or spouse side and re-sorts the side by DisplayOrder. Exceptions are logged and
 * swallowed rather than rethrown.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileAgentPortal
{
    public static partial class ProductsPageHelper
    {
        /// <summary>
        /// Returns false when the product's category is not one of the eleven listed, when policy
        /// is null, or when an exception occurs. Otherwise it returns true, even if no form field
        /// was found to copy.
        /// </summary>
        public static bool SetCHSHeightAndSmoker(JObject jObject, PortalOutputPoliciesPolicy policy, string product_code, DRABEVODatabase dbData, PortalOutputPolicy policyXML)
        {
            bool ret_val = true;
            try
            {
                var prodrecs = dbData.GetProductByProductCode(product_code);
                // When the product code matches zero or several records, the category filter is
                // skipped and processing continues as if the category were allowed.
                if (prodrecs.Count() == 1)
                {
                    products prodrec = prodrecs.First();
                    // The category id is compared as text, so only these exact string forms let
                    // the method go on.
                    if (prodrec.category_id.ToString() != "7" &&
                        prodrec.category_id.ToString() != "9" &&
                        prodrec.category_id.ToString() != "12" &&
                        prodrec.category_id.ToString() != "14" &&
                        prodrec.category_id.ToString() != "6" &&
                        prodrec.category_id.ToString() != "17" &&
                        prodrec.category_id.ToString() != "18" &&
                        prodrec.category_id.ToString() != "24" &&
                        prodrec.category_id.ToString() != "25" &&
                        prodrec.category_id.ToString() != "28" &&
                        prodrec.category_id.ToString() != "13"
                        )
                    {
                        return false;
                    }
                }
                // This check runs after the database lookup, so a null policy still costs one
                // product query before returning false.
                if (policy == null) return false;
                
                // Quote-level tobacco answers take priority. A missing field becomes "", which
                // sends the code to the underwriting-class fallback below.
                string smoker = jObject["fldTobacco_quote"] != null ? jObject["fldTobacco_quote"].ToString() : "";
                string smoker_spouse = jObject["fldTobacco_quote_spouse"] != null ? jObject["fldTobacco_quote_spouse"].ToString() : "";
                
                if (smoker != "")
                {
                    // The quote value "1" maps to "Y" and any other non-empty value maps to "N".
                    // UWClass receives the same Y/N letter, not a class code.
                    smoker = smoker == "1" ? "Y" : "N";
                    policy.Smoker = smoker;
                    policy.UWClass = smoker;
                }
                else
                {
                    // Fallback for the insured only, meaning ids without "_spouse". The key is
                    // built from the id, so id "ABC" reads "fldUWCLS_ABC".
                    if (jObject["id"] != null && !jObject["id"].ToString().Contains("_spouse"))
                    {
                        smoker = jObject["fldUWCLS_" + jObject["id"].ToString()] != null ? jObject["fldUWCLS_" + jObject["id"].ToString()].ToString() : "";
                    }

                    if (smoker != "")
                    {
                        // An underwriting class of "S" counts as a smoker. UWClass keeps the raw
                        // class code instead of the Y/N letter.
                        policy.Smoker = smoker == "S" ? "Y" : "N";
                        policy.UWClass = smoker;
                    }
                }

                if (smoker_spouse != "")
                {
                    // The quote value sets SmokerSpouse only. UwClassSpouse is left as it was in
                    // this branch.
                    smoker_spouse = smoker_spouse == "1" ? "Y" : "N";
                    policy.SmokerSpouse = smoker_spouse;
                }
                else
                {
                    // Spouse fallback applies only when the id itself carries "_spouse", so one
                    // call never fills both the insured and the spouse class.
                    if (jObject["id"] != null && jObject["id"].ToString().Contains("_spouse"))
                    {
                        smoker_spouse = jObject["fldUWCLS_" + jObject["id"].ToString()] != null ? jObject["fldUWCLS_" + jObject["id"].ToString()].ToString() : "";
                    }

                    if (smoker_spouse != "")
                    {
                        policy.SmokerSpouse = smoker_spouse == "S" ? "Y" : "N";
                        policy.UwClassSpouse = smoker_spouse;
                    }
                }

                // The block runs when any property name contains "Height", even if no property
                // belongs to this product code.
                if (jObject.Properties().Where(w => w.Name.Contains("Height")).ToList().Count() > 0)
                {
                    // Keys are suffixed with the product code. For product code "P1" the insured
                    // key is "fldHeightFtP1" and the spouse key is "fldHeightFtP1_spouse". Missing
                    // fields become "".
                    string heightfeetinsured = jObject["fldHeightFt" + product_code] != null ? jObject["fldHeightFt" + product_code].ToString() : "";
                    string heightinchesinsured = jObject["fldHeightIn" + product_code] != null ? jObject["fldHeightIn" + product_code].ToString() : "";
                    string heightfeetspouse = jObject["fldHeightFt" + product_code + "_spouse"] != null ? jObject["fldHeightFt" + product_code + "_spouse"].ToString() : "";
                    string heightinchesspouse = jObject["fldHeightIn" + product_code + "_spouse"] != null ? jObject["fldHeightIn" + product_code + "_spouse"].ToString() : "";
                    string weightinsured = jObject["fldWeight" + product_code] != null ? jObject["fldWeight" + product_code].ToString() : "";
                    string weightspouse = jObject["fldWeight" + product_code + "_spouse"] != null ? jObject["fldWeight" + product_code + "_spouse"].ToString() : "";
                    string smokerinsured = jObject["fldTobacco" + product_code] != null ? jObject["fldTobacco" + product_code].ToString() : "";
                    string smokerspouse = jObject["fldTobacco" + product_code + "_spouse"] != null ? jObject["fldTobacco" + product_code + "_spouse"].ToString() : "";

                    // Product-level tobacco: "1" becomes "Y", any other non-empty value becomes
                    // "N", and a missing field stays "" so it cannot overwrite below.
                    smokerinsured = smokerinsured == "1" ? "Y" : smokerinsured != "" ? "N" : "";
                    smokerspouse = smokerspouse == "1" ? "Y" : smokerspouse != "" ? "N" : "";

                    if (jObject["id"] != null)
                    {
                        // Product-level tobacco is used only when neither the id's underwriting
                        // class field nor the quote tobacco field exists, so the earlier sources
                        // win.
                        if (jObject["fldUWCLS_" + jObject["id"].ToString()] == null &&
                            jObject["fldTobacco_quote"] == null)
                        {
                            if (jObject["id"].ToString().Contains("_spouse"))
                            {
                                if (smokerspouse != "")
                                {
                                    policy.SmokerSpouse = smokerspouse;
                                }
                            }
                            else
                            {
                                if (smokerinsured != "")
                                {
                                    policy.Smoker = smokerinsured;
                                }
                            }
                        }
                    }

                    // Only a single "SP" name record is updated. With none or several, spouse
                    // height and weight are not written. Missing form values are written as "".
                    var chsnameinfo = policyXML.NameInfo.ToList().Where(o => o.NameType == "SP").ToList();
                    if (chsnameinfo.Count == 1)
                    {
                        chsnameinfo.First().HeightFeet = heightfeetspouse.ToString();
                        chsnameinfo.First().HeightInches = heightinchesspouse.ToString();
                        chsnameinfo.First().Weight = weightspouse.ToString();
                    }

                    // The same rule applies to the insured, whose name record has NameType "IN".
                    chsnameinfo = policyXML.NameInfo.ToList().Where(o => o.NameType == "IN").ToList();
                    if (chsnameinfo.Count == 1)
                    {
                        chsnameinfo.First().HeightFeet = heightfeetinsured.ToString();
                        chsnameinfo.First().HeightInches = heightinchesinsured.ToString();
                        chsnameinfo.First().Weight = weightinsured.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Values already assigned to policy before the exception stay in place. The caller
                // only sees false.
                DRABEVOApp.LogMessage("ProductsPage.SetCHSHeightAndSmoker()", ex);
                ret_val = false;
            }
            return ret_val; 
        }

        /// <summary>
        /// Fetches benefits once per product. State and age matter only on the first call for a
        /// product; later calls keep that first list, even for a different state or age.
        /// </summary>
        public static void AddToBenefitsByProductDictionary(string product, string state, decimal age,DRABEVODatabase dbData, Dictionary<string, List<PCOMP_GWCMPAUX>> benefitsListByProduct)
        {
            if (!IsInBenefitsByProduct(product, benefitsListByProduct))
            {
                var benefitsList = dbData.GetBenefitsByProductCode(product, state, age);
                benefitsListByProduct[product] = benefitsList;
            }
        }

        public static bool IsInBenefitsByProduct(string product, Dictionary<string, List<PCOMP_GWCMPAUX>> benefitsListByProduct)
        {
            if (benefitsListByProduct.ContainsKey(product))
                return true;
            return false;
        }

        /// <summary>
        /// Returns null when the product has not been cached yet or when no row has the normalized
        /// coverage id.
        /// </summary>
        public static PCOMP_GWCMPAUX GetBenefitByProductAndCoverage(string product, string coverageid, Dictionary<string, List<PCOMP_GWCMPAUX>> benefitsListByProduct)
        {
            if (IsInBenefitsByProduct(product, benefitsListByProduct))
            {
                string tmpCoverageId = coverageid;
                // Normalizes the form id to the database form, for example "AB-1_spouse" becomes
                // "AB 1".
                tmpCoverageId = tmpCoverageId.Replace("_spouse", "").Replace("-", " ");
                return benefitsListByProduct[product].Where(w => w.COVERAGE_ID == tmpCoverageId).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Adds the child benefits that a parent coverage combines with to the matching side of the
        /// product's policy. Any failure is logged and ends the work for the remaining children.
        /// </summary>
        public static void AddCombinedBenefitsToPortaloutput(string product, string coverageid, string state, JObject jObject, PortalOutputPolicy policyXML, DRABEVODatabase dbData, AuthResponse agentInfo, Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childBenefits)
        {

            try
            {
                List<benefit_add_value_amounts> ben_add_values = null;
                string DebugInformation = string.Format("product - {0} coverageid - {1} jobj - {2}", product, coverageid, jObject!=null?jObject.ToString():null);

                // Spouse handling for the benefit side and ProductId depends only on "_spouse".
                // The age line below also treats "_2spouse" as the spouse.
                bool isspouse = coverageid.Contains("_spouse");
                PortalOutputPoliciesPolicy tmppolicy = PolicyXMLHelper.GetPolicyByProduct(product, policyXML);
                // Uses the second name record's issue age for spouse ids and the first record's
                // for the others, floored to a whole number, for example 45.7 gives 45.
                int age = (int)Math.Floor(coverageid.Contains("_spouse") || coverageid.Contains("_2spouse") ? policyXML.NameInfo[1].IssueAge : policyXML.NameInfo[0].IssueAge);
                string strippedCoverageId = coverageid;
                // Builds the database coverage id, for example "KD_AB-1_spouse" becomes "AB 1".
                strippedCoverageId = strippedCoverageId.Replace("_spouse", "").Replace("-", " ");
                strippedCoverageId = strippedCoverageId.Replace("KD_","");
                var pcomprow = dbData.GetCoverageIdInfo(product, state, strippedCoverageId).FirstOrDefault();
                if (pcomprow != null)
                {
                    string combine = pcomprow.COMBINE_PREMIUM_WITH;
                    if (combine != "")
                    {
                        // The first element of the parent's description selection drives the
                        // amount overrides. For UNCAN coverages the key uses the unstripped
                        // coverage id.
                        if (jObject["Description_" + strippedCoverageId] != null)
                        {
                            if (!strippedCoverageId.Contains("UNCAN"))
                            {
                                ben_add_values = GetBenAddValues(product, (string)jObject["Description_" + strippedCoverageId][0], dbData);
                            }
                            else
                            {
                                ben_add_values = GetBenAddValues(product, (string)jObject["Description_" + coverageid][0], dbData);
                            }
                        }
                        // The combine text lists children separated by '/'. Each child may offer
                        // alternatives joined by "||", and each alternative may be "ID*factor", as
                        // in "A||B*0.5/C".
                        var combineWith = combine.Split('/').ToList();

                        long childes = 0;
                        foreach (var childcovid in combineWith)
                        {
                            // The amount is reset for each child, so one child's amount cannot
                            // carry over to the next.
                            childes = 0;
                            List<PCOMP_GWCMPAUX> childrecs = null;
                            string selectedchild = "";

                            var childcovids = childcovid.Split(new string[] { "||" }, StringSplitOptions.None);
                            if (childcovids.Length > 0)
                            {
                                for (int i = 0; i < childcovids.Length; i++)
                                {
                                    string covids = childcovids[i];
                                    decimal factor = decimal.One;
                                    // A factor scales the matched rider amount. It is parsed with
                                    // Convert.ToDecimal, so it follows the current culture's
                                    // number format.
                                    if (covids.Contains("*"))
                                    {
                                        covids = childcovids[i].Split('*')[0];
                                        factor = Convert.ToDecimal(childcovids[i].Split('*')[1]);
                                    }
                                    // An alternative is considered only if PCOMP rows exist for it
                                    // at this product, state and age.
                                    var childrec = dbData.Get_PCOMP_By_COV_ID(product, state, age, covids);
                                    if (childrec.Count() > 0)
                                    {
                                        IEnumerable<PortalOutputPolicyBenefitInfoBenefit> tmpbenlist = null;
                                        // find rider
                                        if (!isspouse)
                                        {
                                            // A rider matches when an existing benefit's ProductId
                                            // contains the child's CONTROL_TYPE without
                                            // "Dynamic/", so "Dynamic/XYZ" matches any ProductId
                                            // containing "XYZ".
                                            if (tmppolicy.BenefitInfoForInsured != null)
                                                if (childrec[0].CONTROL_TYPE != "")
                                                    tmpbenlist = tmppolicy.BenefitInfoForInsured.ToList().Where(pb => pb.ProductId.Contains(childrec[0].CONTROL_TYPE.Replace("Dynamic/", "")));
                                        }
                                        else
                                        {
                                            if (tmppolicy.BenefitInfoForSpouse != null)
                                                if (childrec[0].CONTROL_TYPE != "")
                                                    tmpbenlist = tmppolicy.BenefitInfoForSpouse.ToList().Where(pb => pb.ProductId.Contains(childrec[0].CONTROL_TYPE.Replace("Dynamic/", "")));
                                        }

                                        if (tmpbenlist != null)
                                        {
                                            if (tmpbenlist != null)
                                            {
                                                if (tmpbenlist.Count() > 0)
                                                {
                                                    // Later matching alternatives overwrite earlier
                                                    // ones, so the last match wins. Its amount is the
                                                    // first matched benefit's amount times the factor,
                                                    // for example 10000 × 0.5 gives 5000.
                                                    selectedchild = covids;

                                                    childes = Convert.ToInt64(Convert.ToDecimal(tmpbenlist.ToArray()[0].BenefitAmount * factor));
                                                }
                                            }
                                        }
                                    }
                                }
                                // The age-free lookup is used for the chosen alternative. With no
                                // match, childrecs stays null and the fallback below runs.
                                if (selectedchild != "")
                                {
                                    childrecs = dbData.Get_PCOMP_By_Product_Data(selectedchild, product, state);
                                }
                            }
                            else 
                            {
                                childrecs = dbData.Get_PCOMP_By_Product_Data(childcovid, product, state);    //using this method because this does not rely on age and is far less restrictive
                            }
                           

                            // The fallback looks up the whole child text with age, so a child
                            // written with "||" or "*" only matches if that exact string is a
                            // coverage id.
                            if (childrecs == null || (childrecs != null && childrecs.Count() == 0))
                            {
                                // Try to get child records with the age factor just in case the condition above returned no matches
                                // This means that we will have to provide the exact coverage_id in order to qualify for display against her parent
                                childrecs = dbData.Get_PCOMP_By_COV_ID(product, state, age, childcovid);
                            }                            

                            if (childrecs != null && (childrecs != null && childrecs.Count() > 0))
                            {
                                PCOMP_GWCMPAUX benPCOMP = childrecs.FirstOrDefault();
                                if (benPCOMP != null)
                                {                                    
                                    decimal basemodeSum = GetBaseAmountSum("", policyXML.PolicyControl.ModePremium.Substring(0, 1), coverageid.Contains("_spouse"), tmppolicy);
                                    decimal basevalueSum = GetBaseAmountSum("", "A", coverageid.Contains("_spouse"), tmppolicy);

                                    if (ben_add_values != null)
                                    {
                                        // benefit_code_to_set holds '/'-separated "COVID:amount"
                                        // pairs. For child "C" and "C:2500/D:1000" the amount
                                        // becomes 2500, which replaces any rider-derived amount.
                                        string tmpval = ben_add_values[0].benefit_code_to_set.Split('/').ToList().Where(p => p.StartsWith(benPCOMP.COVERAGE_ID.Trim() + ":")).FirstOrDefault();
                                        if (tmpval != null && tmpval.Length > 1)
                                        {
                                            childes = Convert.ToInt32(tmpval.Split(':')[1]);
                                        }
                                    }



                                    // A zero amount, or a value type of "U", falls back to the
                                    // child's MAX_ISSUE_AMT_WEB.
                                    if (childes == 0 || benPCOMP.VALUE_TYPE == "U")
                                    {
                                        childes = benPCOMP.MAX_ISSUE_AMT_WEB;
                                    }

                                    // Combined children carry no premium of their own.
                                    // ParentProductId keeps the parent's full coverage id,
                                    // including any "_spouse" suffix.
                                    PortalOutputPolicyBenefitInfoBenefit ben = new PortalOutputPolicyBenefitInfoBenefit()
                                    {
                                        Premium = 0,
                                        MonthlyPremium = 0,
                                        QuarterlyPremium = 0,
                                        SemiAnnualPremium = 0,
                                        AnnualPremium = 0,
                                        BenefitAmount = childes,
                                        BenefitType = benPCOMP.FACE_TYPE,
                                        ProductId = isspouse ? benPCOMP.COVERAGE_ID.Trim() + "_spouse" : benPCOMP.COVERAGE_ID.Trim(),
                                        ProductDesc = string.IsNullOrWhiteSpace(benPCOMP.DISPLAY_NAME) ? benPCOMP.COVERAGE_DESC : benPCOMP.DISPLAY_NAME,
                                        QuoteLabel = "",
                                        DisplayOrder = benPCOMP.DISPLAY_ORDER,
                                        BenefitNameType = benPCOMP.ATTACH_TO,
                                        ParentProductId = coverageid
                                    };
                                    // if kdef then move the key definitions records to ben.extkey fields
                                    // set defaults from KeyDefinitions.cs
                                    if (benPCOMP.KDEF == "Y")
                                    {
                                        // ExtKey1 is inherited from the parent benefit on the same
                                        // side, or left empty when the parent is not found.
                                        var parent_benefit = isspouse ?
                                             tmppolicy.BenefitInfoForSpouse.Where(w => w.ProductId == coverageid).FirstOrDefault() :
                                             tmppolicy.BenefitInfoForInsured.Where(w => w.ProductId == coverageid).FirstOrDefault();

                                        // extkey1 is the premier/plus value
                                        ben.ExtKey1 = parent_benefit != null ? parent_benefit.ExtKey1 : string.Empty;

                                        // Key definitions marked DEFAULT_SET set an ext key
                                        // directly. DESC_NUM is padded to two digits, so 5 gives
                                        // "05" and 12 stays "12". KEY_NUM values outside 1 to 4
                                        // are ignored.
                                        var keydefs = dbData.GetKeyDefinitionsForCoverageId(policyXML.PolicyControl.IssueState, benPCOMP.COVERAGE_ID);
                                        foreach (var kd in keydefs)
                                        {
                                            if (kd.DEFAULT_SET == "Y")
                                            {
                                                string value = kd.DESC_NUM.ToString().Length != 1 ? kd.DESC_NUM.ToString() : "0" + kd.DESC_NUM.ToString();
                                                switch(kd.KEY_NUM)
                                                {
                                                    case 1:
                                                        ben.ExtKey1 = value;
                                                        break;
                                                    case 2:
                                                        ben.ExtKey2 = value;
                                                        break;
                                                    case 3:
                                                        ben.ExtKey3 = value;
                                                        break;
                                                    case 4:
                                                        ben.ExtKey4 = value;
                                                        break;
                                                }
                                                continue;
                                            }
                                            // Other definitions are matched to the parent's
                                            // definition with the same KD_KEY. Its KEY_NUM picks
                                            // which of the parent's ext keys to read, and a
                                            // missing parent definition gives 0.
                                            var parent_keydefs = dbData.GetKeyDefinitionsForCoverageId(policyXML.PolicyControl.IssueState, coverageid.Replace("_spouse", ""))
                                                                        .Where(pk => pk.KD_KEY == kd.KD_KEY).FirstOrDefault();
                                            int iPK = Convert.ToInt32(parent_keydefs?.KEY_NUM);
                                            var PlanBenefit = isspouse ? tmppolicy.BenefitInfoForSpouse : tmppolicy.BenefitInfoForInsured;

                                            // Key numbers 1 to 3 read ExtKey1 to ExtKey3 of the
                                            // parent benefit, and any other number, including 0,
                                            // reads ExtKey4.
                                            string ipkval = iPK == 1 ? PlanBenefit.Where(w => w.ProductId == coverageid).FirstOrDefault().ExtKey1 : 
                                                            iPK == 2 ? PlanBenefit.Where(w => w.ProductId == coverageid).FirstOrDefault().ExtKey2 :
                                                            iPK == 3 ? PlanBenefit.Where(w => w.ProductId == coverageid).FirstOrDefault().ExtKey3 :
                                                                       PlanBenefit.Where(w => w.ProductId == coverageid).FirstOrDefault().ExtKey4;

                                            // Keeps the add-value rows whose code starts with the
                                            // parent id and whose target starts with the child
                                            // coverage id.
                                            var bav = dbData.GetBenefitAddValues().ToList().Where(p => p.benefit_code.StartsWith(coverageid.Replace("_spouse", "")) && p.benefit_code_to_set.StartsWith(benPCOMP.COVERAGE_ID))?.ToList();
                                            // Selects the exact parent code, for example parent
                                            // "PAR", key 2 and ExtKey2 "03" give "PAR:0203".
                                            var set_value = bav?.Where(x => x.benefit_code == coverageid.Replace("_spouse", "") + ":0" + iPK + ipkval)?.FirstOrDefault()?.benefit_code_to_set;

                                            // After the ':', the second character picks the ext
                                            // key and the last two characters become its value, so
                                            // "CHD:0207" sets ExtKey2 to "07". With no row found,
                                            // the switch matches nothing.
                                            switch (set_value?.Split(':')[1].Substring(1, 1))
                                            {
                                                case "1":
                                                    ben.ExtKey1 = set_value?.Split(':')[1].Substring(set_value.Split(':')[1].Length - 2);
                                                    break;
                                                case "2":
                                                    ben.ExtKey2 = set_value?.Split(':')[1].Substring(set_value.Split(':')[1].Length - 2);
                                                    break;
                                                case "3":
                                                    ben.ExtKey3 = set_value?.Split(':')[1].Substring(set_value.Split(':')[1].Length - 2);
                                                    break;
                                                case "4":
                                                    ben.ExtKey4 = set_value?.Split(':')[1].Substring(set_value.Split(':')[1].Length - 2);
                                                    break;
                                            }
                                        }
                                    }

                                    // The policy is looked up again right before adding, so the
                                    // benefit goes to the product's current policy object.
                                    tmppolicy = PolicyXMLHelper.GetPolicyByProduct(product, policyXML);
                                    AddBenefitToPortalCollection(product, jObject, ben, tmppolicy);
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.AddCombinedBenefitsToPortaloutput()", ex);
            }
        }

        /// <summary>
        /// A value of the form "KEY:$amount" looks up the code "product:KEY". Without ':', a lookup
        /// happens only for BRIVOLIO products, using "product:value". Otherwise the result is null.
        /// </summary>
        private static List<benefit_add_value_amounts> GetBenAddValues(string product, string value, DRABEVODatabase dbData)
        {
            List<benefit_add_value_amounts> ben_add_values = null;
            // Only the text before the first ':' forms the lookup code. The amount part plays no
            // role in the query.
            if (value.Split(':').Length > 1)
            {
                string selectedBenefitKey = value;
                value = selectedBenefitKey.Split(':')[1];
                value = value.Replace("$", "");

                string code = product + ":" + selectedBenefitKey.Split(':')[0];
                ben_add_values = dbData.GetBenefitAddValueAmounts(code);
            }
            else if (dbData.ProductIsBRIVOLIO(product))
            {
                string code = product + ":" + value;
                ben_add_values = dbData.GetBenefitAddValueAmounts(code);
            }


            return ben_add_values;
        }

        /// <summary>
        /// The side is chosen from the benefit's ProductId: "_spouse" or "_2spouse" means spouse,
        /// anything else means insured. Nothing happens when policy is null.
        /// </summary>
        public static void AddBenefitToPortalCollection(string product, JObject jobject, PortalOutputPolicyBenefitInfoBenefit benefit, PortalOutputPoliciesPolicy policy)
        {
            try
            {
                // find spouse products
                string[] keywords = new string[] { "_spouse", "_2spouse" };
                string id = benefit.ProductId;
                bool issplus = keywords.Any(id.Contains);
                if (policy != null)
                {
                    // The side's array is copied into a list, edited, and then assigned back as a
                    // new array.
                    List<PortalOutputPolicyBenefitInfoBenefit> benefitarray = null;
                    if (issplus)
                    {
                        if (policy.BenefitInfoForSpouse != null)
                            benefitarray = policy.BenefitInfoForSpouse.ToList();
                        else
                            benefitarray = new List<PortalOutputPolicyBenefitInfoBenefit>();
                    }
                    else
                    {
                        if (policy.BenefitInfoForInsured != null)
                            benefitarray = policy.BenefitInfoForInsured.ToList();
                        else
                            benefitarray = new List<PortalOutputPolicyBenefitInfoBenefit>();
                    }

                    if (benefitarray != null)
                    {
                        // An entry is replaced when it has the same ProductId, or the same
                        // QuoteLabel when the new label is non-empty, so repeated calls do not
                        // create duplicates.
                        if (benefitarray.Where(w => w.ProductId == id || (benefit.QuoteLabel != "" && w.QuoteLabel == benefit.QuoteLabel)).ToList().Count() > 0)
                        {
                            benefitarray.RemoveAll(r => r.ProductId == id || (benefit.QuoteLabel != "" && r.QuoteLabel == benefit.QuoteLabel));
                        }

                        benefitarray.Add(benefit);
                    }
                    if (issplus)
                    {
                        // OrderBy is stable, so entries with equal DisplayOrder keep their list
                        // order, and the newly added benefit comes after its equals.
                        policy.BenefitInfoForSpouse = benefitarray.OrderBy(o => o.DisplayOrder).ToArray();
                    }
                    else
                    {
                        policy.BenefitInfoForInsured = benefitarray.OrderBy(o => o.DisplayOrder).ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.AddBenefitToPortalCollection()", ex);
            }
        }

        /// <summary>
        /// Returns the serialized build chart from the database, or an empty string after logging
        /// the error message.
        /// </summary>
        public static string GetSerializedBuildChart(DRABEVODatabase dbData)
        {
            try
            {
                return dbData.GetSerializedBuildChart(); 
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage(ex.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Same pattern for the Medicare supplement build chart: errors are logged and an empty
        /// string is returned.
        /// </summary>
        public static string GetSerializedMedSuppBuildChart(DRABEVODatabase dbData)
        {
            try
            {
                return dbData.GetSerializedMedSuppBuildChart();
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage(ex.Message);
                return string.Empty;
            }
        }
    }
}
