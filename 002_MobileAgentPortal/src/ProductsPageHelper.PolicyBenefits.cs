/*
 * Builds benefit entries for a portal output policy from one JSON form object and reference data,
 * then adds label-type benefits alongside them. AddBenefitToPolicyXML first turns the JSON id into
 * a product id and a trimmed key. It then looks up the benefit type, component and description
 * through DRABEVODatabase, computes modal premiums, and resolves benefit-period and extension
 * keys. The finished entry replaces any earlier entry with the same id or label in lstBenInfo. The
 * three helpers below fill extension keys and component fields on a single entry. lstBenInfo
 * belongs to the static class, so every call shares it; the main method assigns it at the start
 * and sets it to null at the end, and premium totals are recomputed once all entries are in.
 */
using TelraNo;
using Newtonsoft.Json.Linq;
using Plugin.LatestVersion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileAgentPortal
{
    public static partial class ProductsPageHelper
    {
        /// <summary>
        /// Adds the benefit described by jObject, as chosen under label lbl, to the insured or
        /// spouse benefit list of policy. benefitsList is the full set of JSON question items; it
        /// is searched for benefit-period key items and for label items that become extra benefits.
        /// AnnualBenefitAmt and benefitAmt are overwritten while the label items are processed.
        /// </summary>
        public static void AddBenefitToPolicyXML(PortalOutputPoliciesPolicy policy, decimal AnnualBenefitAmt, decimal selectedBenefitAmt, JObject jObject,
            string lbl, long benefitAmt, PortalOutputPolicy policyXML, DRABEVODatabase dbData,
            Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childBenefits, List<JObject> benefitsList, AuthResponse agentInfo)
        {
            //start 30sep2016 : dependent and number of dependent was adding wrong product code with string "_spouse" in portal output.
            string prodidTemp = "";
            // Every step runs inside this try, so a failure anywhere ends the call and is only
            // logged; entries already added before the failure stay where they are.
            try
            {
                // prod_code is kept as the raw product code for JSON key lookups and the BRIVOLIO
                // checks, while prodid is reshaped below.
                var prod_code = (string)jObject["product_code"];
                if (jObject["attach_to"] != null) (jObject["attach_to"]).ToString();

                // Strips the "dynamic_" prefix and any "_2spouse" marker, so "dynamic_ABC" becomes
                // "ABC"; a plain "_spouse" suffix is kept so later steps can route the entry to
                // the spouse list.
                string prodid = (string)jObject["id"];
                prodid = prodid.Replace("dynamic_", "");
                prodid = prodid.Replace("_2spouse", "");
                string pdesc = (string)jObject["desc"];

                // Only an empty desc triggers the database lookup; a missing desc leaves pdesc
                // null, and null does not equal "".
                if (pdesc == "")
                    pdesc = dbData.GetProductDesc(prodid.Replace("_spouse", "").Replace("_2spouse", ""), policy.ProductCode);
                ///start : 8nov2016 Expansion disease dependent code change.
                if (prodid.Contains("DependentsNumber"))
                {
                    // For a dependents-count entry, prodid is replaced by the value of the
                    // "fldDependent(s)" field, and the description records the chosen count, e.g.
                    // value "2" gives "Number of dependents = 2".
                    prodid = (string)jObject["fldDependent(s)"];
                    pdesc = "Number of dependents = " + (string)jObject["value"];
                    // Falls back to a database lookup keyed by product code and issue state when
                    // the form carries no dependent field.
                    if (prodid == null) prodid = dbData.GetProdIdByAddBen("DependentsNumber", (string)jObject["product_code"],
                                        policyXML.PolicyControl.IssueState);
                }
                ///end
                /// start 30mar2016: set spouse product property:if policy.Insured is null that means bencollection will have only spouse products.
                if (jObject["fldSpouse_" + prod_code] == null)
                {
                    // When the form has no "fldSpouse_" field for this product code, spouse
                    // entries are dropped by returning before anything is built.
                    if (prodid.Contains("_spouse") || lbl?.Contains("_spouse") == true) return;
                }
                ///end 30mar2016
                lstBenInfo = (!prodid.Contains("_spouse") && !(lbl?.Contains("_spouse") == true))
                    ? policy.BenefitInfoForInsured == null
                        ? new List<PortalOutputPolicyBenefitInfoBenefit>()
                        : policy.BenefitInfoForInsured.ToList()
                    : (policy.BenefitInfoForSpouse != null
                        ? policy.BenefitInfoForSpouse.ToList()
                        : new List<PortalOutputPolicyBenefitInfoBenefit>());

                // The list chosen just above is the spouse list when either prodid or lbl contains
                // "_spouse", and the insured list otherwise; it starts empty when the policy has
                // none. prodidTemp is now rebuilt as the short key used for key-definition
                // lookups.
                prodidTemp = "";
                //last updated 30sep2016 : dependent and number of dependent was adding wrong product code with string "_spouse" in portal output.
                if (prodid.Contains("DependentsNumber"))
                {
                    // Dependents-count entries use the product code as their key, because prodid
                    // now holds the value of the dependent field.
                    prodidTemp = (string)jObject["product_code"];
                }
                else
                {
                    prodidTemp = prodid;
                }
                /*StdProductID*/
                prodidTemp = prodidTemp.Split(':')[0];

                /*Removing '_spouse' from id*/
                if (prodid.Contains("_spouse")) prodidTemp = prodidTemp.Substring(0, prodidTemp.Length - 7);
                else if (prodid.Contains("_2spouse")) prodidTemp = prodidTemp.Substring(0, prodidTemp.Length - 8);
                // "_spouse" is seven characters and is cut from the end, so "ABC_spouse" becomes
                // "ABC"; a "KD_" prefix is cut from the front, so "KD_XYZ" becomes "XYZ".
                if (prodidTemp.Contains("KD_")) prodidTemp = prodidTemp.Substring(3, prodidTemp.Length - 3);

                /*Removing '_DEPFLD' From id*/
                if (prodidTemp.Contains("_DEPFLD"))
                {
                    // A "_DEPFLD" key is resolved through the form: "ABC_DEPFLD" becomes "ABC",
                    // then "fldABC", and the value of that field becomes the new key, which is
                    // null if the field is absent.
                    prodidTemp = prodidTemp.Substring(0, prodidTemp.Length - 7);
                    prodidTemp = "fld" + prodidTemp;
                    prodidTemp = (string)jObject[prodidTemp];
                }

                /*Removing ProductCode From prodid*/
                if (prodidTemp.Contains("_" + policy.ProductCode))
                {
                    // Takes the part after the first '_', so "AB_PC" with code "PC" gives "PC".
                    prodidTemp = prodidTemp.Split('_')[1];
                }

                if (pdesc == "")
                    pdesc = dbData.GetProductDesc(prodid.Replace("_spouse", "").Replace("_2spouse", ""), policy.ProductCode);

                /*Getting BenefitPeriod JsonKey*/
                string benefitPeriodJsonKey = "fldKD_" + prodidTemp + (lbl.Contains("_spouse") ? "_spouse" : string.Empty);
                /*Getting BenefitType From Database*/
                var prodCollection = prodidTemp.Replace('-', ' ').Split('_');
                // The benefit type is looked up by the part before the first underscore after
                // dashes become spaces, so "AB-C_X" is looked up as "AB C".
                var bt =
                    dbData.GetBenefitTypeAndUnitValue(prodCollection.Length > 0 ? prodCollection[0] : prodidTemp);
                // Without a benefit type nothing is added and no totals are recomputed.
                if (bt == null) return;

                /*Getting Component Type From Database */
                var benPCOMP = new PCOMP_GWCMPAUX();
                // The component row comes from the first match for the key, product code and issue
                // state; benPCOMP stays an empty instance only when the lookup returns null.
                var ben_Pro = dbData.Get_PCOMP_By_Product_Data(prodidTemp.Replace("-", " ").Replace("dynamic_", " "),
                                        (string)jObject["product_code"], policyXML.PolicyControl.IssueState);

                // FirstOrDefault makes benPCOMP null when the lookup returns an empty collection,
                // and later steps check for that.
                if (ben_Pro !=null) benPCOMP = ben_Pro.FirstOrDefault();

                PortalOutputPolicyBenefitInfoBenefit bn = null;
                /*Start 9-Mar-23: to support taxable and tax free waiver modifier*/
                if (dbData.IsModifier(prodid.Replace("_spouse", "")))
                {
                    // A modifier entry uses selectedBenefitAmt for the mode that matches the first
                    // letter of ModePremium and prices the other three modes through
                    // GetBenefitAmount. For example, with ModePremium "Monthly", MonthlyPremium is
                    // selectedBenefitAmt and the quarterly, semi-annual and annual amounts are
                    // computed against the base amount summed for that mode.
                    bn = new PortalOutputPolicyBenefitInfoBenefit
                    {
                        Premium = selectedBenefitAmt,
                        MonthlyPremium = policyXML.PolicyControl.ModePremium.Substring(0,1) == "M" ? selectedBenefitAmt : dbData.GetBenefitAmount((prodid), string.Empty, "M", policy.ProductCode, policyXML, null,0, null,string.Empty,string.Empty,string.Empty, GetBaseAmountSum(lbl, "M", lbl.Contains("_spouse"), policy), policy, childBenefits, "{}"),
                        QuarterlyPremium = policyXML.PolicyControl.ModePremium.Substring(0,1) == "Q" ? selectedBenefitAmt : dbData.GetBenefitAmount((prodid), string.Empty, "Q", policy.ProductCode, policyXML,null, 0,null,string.Empty,string.Empty,string.Empty,  GetBaseAmountSum(lbl, "Q", lbl.Contains("_spouse"), policy), policy, childBenefits, "{}"),
                        SemiAnnualPremium = policyXML.PolicyControl.ModePremium.Substring(0,1) == "S" ? selectedBenefitAmt : dbData.GetBenefitAmount((prodid), string.Empty, "S", policy.ProductCode, policyXML, null, 0, null, string.Empty, string.Empty, string.Empty,  GetBaseAmountSum(lbl, "S", lbl.Contains("_spouse"), policy), policy, childBenefits, "{}"),
                        AnnualPremium = policyXML.PolicyControl.ModePremium.Substring(0,1) == "A" ? selectedBenefitAmt : dbData.GetBenefitAmount((prodid), string.Empty, "A", policy.ProductCode, policyXML,null, 0,null,string.Empty,string.Empty,string.Empty,  GetBaseAmountSum(lbl, "A", lbl.Contains("_spouse"), policy), policy, childBenefits, "{}"),
                        BenefitAmount = benefitAmt,
                        BenefitType =  bt != null ? (bt.id).ToString() : string.Empty,
                        ProductId = prodid.Replace("dynamic_",""),
                        ProductDesc = pdesc,
                        QuoteLabel = lbl,
                    };
                }
                else
                /*End 9-Mar-23*/
                { 
                    // A regular entry scales the annual amount by the state factor for each mode;
                    // if GetFactor returns 0.09 for "M", an annual 120 gives a monthly 10.80.
                    bn = new PortalOutputPolicyBenefitInfoBenefit
                    {
                        Premium = selectedBenefitAmt,
                        MonthlyPremium = AnnualBenefitAmt * dbData.GetFactor("M", policy.ProductCode, policyXML.PolicyControl.IssueState),
                        QuarterlyPremium = AnnualBenefitAmt * dbData.GetFactor("Q", policy.ProductCode, policyXML.PolicyControl.IssueState),
                        SemiAnnualPremium = AnnualBenefitAmt * dbData.GetFactor("S", policy.ProductCode, policyXML.PolicyControl.IssueState),
                        AnnualPremium = AnnualBenefitAmt,
                        BenefitAmount = benefitAmt,
                        BenefitType = bt != null ? (bt.id).ToString() : string.Empty,
                        ProductId = prodid.Replace("dynamic_", ""),
                        ProductDesc = pdesc,
                        QuoteLabel = lbl,
                    };
                }
                ///-----------------------------------------------------
                /* Getting BenefitPeriod KeyDefinition For Portal Output */
                var benefitPeriodBenefits = benefitsList.Where(w =>  (w["id"]).ToString() == "KD_" + prodidTemp &&
                                                                     (w["question_value"]).ToString() == (jObject[benefitPeriodJsonKey])?.ToString()).ToList();
                // First try an exact match: a benefitsList item whose id is "KD_" plus the key and
                // whose question_value equals the form value of the benefit-period field.
                var b_p_b = benefitPeriodBenefits.FirstOrDefault();

                /*Getting matching BenefitPeriod From Policy Json*/
                if (b_p_b == null)
                {
                    // Fallback: take the first form field whose name contains the benefit-period
                    // field name minus its last character, and use its value.
                    string benefitPeriodJsonValue = "";
                    foreach (var item in jObject)
                    {
                        if (item.Key.Contains(benefitPeriodJsonKey.Substring(0, benefitPeriodJsonKey.Length - 1)))
                        {
                            benefitPeriodJsonValue = (item.Value).ToString();
                            break;
                        }
                    }
                    // The id prefix also drops its last character, so key "ABC1" searches ids
                    // containing "KD_ABC". An empty form value matches any question_value, because
                    // every string contains "".
                    var idString = string.Concat("KD_", prodidTemp).Substring(0, ("KD_" + prodidTemp).Length - 1);
                    b_p_b = benefitsList.Where(w => (w["id"]).ToString().Contains(idString) && (w["question_value"]).ToString().Contains(benefitPeriodJsonValue)).FirstOrDefault();
                }

                /*Removing BenefitPeriod From BenefitType && Setting BenefitType Without BenefitPeriod*/
                if (b_p_b == null)
                {
                    // Last fallback: each add-value mapping points to another benefitsList id
                    // (dashes compared as spaces) when the key contains benefit_code_to_set. That
                    // id is then tried with the same exact-then-loose matching.
                    var benefitAddValueList = dbData.GetBenefitAddValues().ToList();
                    foreach (var v in benefitAddValueList)
                    {
                        var tmpkd_val = benefitsList
                            .Where(w => (w["id"]).ToString().Replace("-", " ") == v.benefit_code &&
                                        prodidTemp.Contains(v.benefit_code_to_set)).FirstOrDefault();

                        /*Setting BenefitPeriod JsonKey*/
                        if (tmpkd_val != null)
                        {
                            benefitPeriodJsonKey = "fldKD_" + (tmpkd_val["id"])?.ToString() + (lbl.Contains("_spouse") ? "_spouse" : string.Empty);
                            b_p_b = benefitsList.Where(w => (w["id"]).ToString() == "KD_" + (tmpkd_val["id"])?.ToString() &&
                                                            (w["question_value"]).ToString() == (jObject[benefitPeriodJsonKey])?.ToString()).FirstOrDefault();

                            if (b_p_b == null)
                            {
                                string bpjk = "";
                                foreach (var item in jObject)
                                {
                                    if (item.Key.Contains(benefitPeriodJsonKey.Substring(0, benefitPeriodJsonKey.Length - 1)))
                                    {
                                        bpjk = (item.Value).ToString();
                                        break;
                                    }
                                }
                                var idString = string.Concat("KD_", prodidTemp).Substring(0, ("KD_" + prodidTemp).Length - 1);
                                b_p_b = benefitsList.Where(w => (w["id"]).ToString().Contains(idString)
                                                                && (w["question_value"]).ToString().Contains(bpjk)).FirstOrDefault();
                            }
                            // Stops at the first mapping that yields a benefit-period item.
                            if (b_p_b != null) break;
                        }
                    }
                }
                // ExtKey1 starts as the kd_value of the matched benefit-period item, or empty; the
                // key-definition and benefit-value steps below can still overwrite it.
                bn.ExtKey1 = b_p_b !=null ? b_p_b["kd_value"].ToString() : string.Empty;

                ///-----------------------------------------------------

                string isSpouse = prodid.Contains("_spouse") ? "_spouse" : "";
                /*Setting Extension Keys For Single Selection*/
                
                if (benPCOMP !=null && !dbData.ProductIsBRIVOLIO(prod_code)) //no extension keys in UW, just modifiers.
                {
                    // Key definitions are read for the coverage of the component row in the issue
                    // state; BRIVOLIO products skip this step and take their keys from the form
                    // further down.
                    var extkeys = dbData.GetKeyDefinitionsForCoverageId(policyXML.PolicyControl.IssueState, benPCOMP.COVERAGE_ID);
                    foreach (var xy in extkeys)
                    {
                        // A default definition is applied without looking at the form; continue
                        // skips the form comparisons for it.
                        if (xy.DEFAULT_SET == "Y")
                        {
                            switch (xy.KEY_NUM)
                            {
                                // KEY_NUM 1 to 4 selects ExtKey1 to ExtKey4; any other number is
                                // ignored. Later definitions overwrite earlier ones for the same
                                // key.
                                case 1:
                                    bn.ExtKey1 = xy.KD_VALUE;
                                    break;
                                case 2:
                                    bn.ExtKey2 = xy.KD_VALUE;
                                    break;
                                case 3:
                                    bn.ExtKey3 = xy.KD_VALUE;
                                    break;
                                case 4:
                                    bn.ExtKey4 = xy.KD_VALUE;
                                    break;
                                default:
                                    break;
                            }
                            continue;
                        }

                        // The form field is named "fldKD_" plus the key, "_", the definition key
                        // with spaces turned to dashes, and the spouse suffix; a definition
                        // applies when that field's value equals the trimmed KD_DEF.
                        if (jObject["fldKD_" + prodidTemp + "_" + (xy.KD_KEY).Trim().Replace(' ', '-') + isSpouse] != null)
                        {
                            if (((jObject["fldKD_" + prodidTemp + "_" + (xy.KD_KEY).Trim().Replace(' ', '-') + isSpouse])).ToString() == (xy.KD_DEF).Trim())
                            {
                                switch (xy.KEY_NUM)
                                {
                                    case 1:
                                        bn.ExtKey1 = xy.KD_VALUE;
                                        break;
                                    case 2:
                                        bn.ExtKey2 = xy.KD_VALUE;
                                        break;
                                    case 3:
                                        bn.ExtKey3 = xy.KD_VALUE;
                                        break;
                                    case 4:
                                        bn.ExtKey4 = xy.KD_VALUE;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else if (jObject["fldKD_" + prod_code + "_" + (xy.KD_KEY).Trim().Replace(' ', '-') + isSpouse] != null)
                        {
                            if (((jObject["fldKD_" + prod_code + "_" + (xy.KD_KEY).Trim().Replace(' ', '-') + isSpouse])).ToString() == (xy.KD_DEF).Trim())
                            {
                                switch (xy.KEY_NUM)
                                {
                                    case 1:
                                        bn.ExtKey1 = xy.KD_VALUE;
                                        break;
                                    case 2:
                                        bn.ExtKey2 = xy.KD_VALUE;
                                        break;
                                    case 3:
                                        bn.ExtKey3 = xy.KD_VALUE;
                                        break;
                                    case 4:
                                        bn.ExtKey4 = xy.KD_VALUE;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }

                // Benefit-value rows for the coverage and state can set one extension key
                // directly. They run after the key definitions and so take precedence over them.
                var bvs = dbData.GetBenefitValues(prodid.Replace("_spouse", "").Replace("-", " "), policyXML.PolicyControl.IssueState).ToList(); //16-Jan-25 added state...
                if (bvs != null && bvs.Count() > 0) 
                {
                    // Only a row whose coverage matches, whose value equals the chosen benefit
                    // amount and which has a non-empty kdef_set is used.
                    var bv = (bvs.Where(b => b.coverage_code == prodid.Replace("_spouse", "").Replace("-", " ")
                                             && (b.value == benefitAmt) 
                                             && b.kdef_set != null
                                             && b.kdef_set != string.Empty)).FirstOrDefault();

                    if (bv != null && bv != null)
                    {
                        if (bv.kdef_set?.Split(':').Length > 1)
                        {
                            // kdef_set has the form "key:value", and a one-character value is
                            // padded with a leading zero, so "2:5" sets ExtKey2 to "05".
                            var defVal = ((bv.kdef_set.Split(':')[1]).ToString()).Length == 1 ? "0" + bv.kdef_set.Split(':')[1] : bv.kdef_set.Split(':')[1];
                            switch (bv.kdef_set.Split(':')[0])
                            {
                                case "1":
                                    bn.ExtKey1 = defVal;
                                    break;
                                case "2":
                                    bn.ExtKey2 = defVal;
                                    break;
                                case "3":
                                    bn.ExtKey3 = defVal;
                                    break;
                                case "4":
                                    bn.ExtKey4 = defVal;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                
                // "K" or "CH" in ATTACH_TO is checked before "SP", so a value containing both
                // marks dependents only; either flag is set only for a positive benefit amount.
                if (benPCOMP != null && benPCOMP.ATTACH_TO != null)
                {
                    if (benPCOMP.ATTACH_TO.Contains("K") || benPCOMP.ATTACH_TO.Contains("CH"))
                    {
                        if (bn.BenefitAmount > 0) bn.Dependents = "True";
                    }
                    else if (benPCOMP.ATTACH_TO.Contains("SP"))
                    {
                        if (bn.BenefitAmount > 0) bn.Spouse = "True";
                    }
                }
                // BRIVOLIO entries replace all four extension keys with the extKey fields of the
                // form, which blanks any set above.
                if (dbData.ProductIsBRIVOLIO(prod_code)) {
                    AddExtensionKeysToBenefit(bn, jObject); }
                // Copies display order, attach type and component type from the component row, and
                // fills a zero benefit amount with its minimum web issue amount.
                SetPortlaOutPutBenefitsVal1(policy, prodid, prodidTemp, benPCOMP, bn);


                //-------------
                // Clean Policy.BenefitsInfoForSpouse if product with same name exists
                // New Premium calculations would be carried out based on the customer selection
                var previousProdIndex = -1;
                // Finds the last existing entry with the same product id or label; only that one
                // is removed, so the new entry replaces the earlier selection.
                foreach (var item in lstBenInfo)
                {
                    if (item.ProductId == prodid || item.QuoteLabel == lbl)
                    {
                        previousProdIndex = lstBenInfo.IndexOf(item);
                    }
                }

                if (previousProdIndex >= 0) lstBenInfo.RemoveAt(previousProdIndex);

                /*Adding Benefit As Per prodid Suffix*/

                lstBenInfo.Add(bn);
                // Adds the new entry to the portal collection as well as to the working list.
                AddBenefitToPortalCollection(prod_code, jObject, bn, policy);

                // Label items become extra benefits when they are not spouse items, their
                // question_value parses as a decimal, and no entry in the list has a product id
                // starting with their id. This also stops an item from being added twice in one
                // pass.
                foreach (var b in benefitsList.Where(itm => ((string)itm["type"]).ToLower() == "label" &&
                                                            !((string)itm["id"]).Contains("_spouse") &&
                                                            Decimal.TryParse((string)itm["question_value"], out var amt) &&
                                                            !lstBenInfo.Any(b => b.ProductId.StartsWith((itm["id"]).ToString()))).ToList())
                {
                    bool IsModal = false;
                    Decimal.TryParse((string)b["question_value"], out var amt);
                    // A modalized label item is priced from its annual amount times the factor of
                    // the policy mode; "Monthly", "Quarterly" and "Semi-Annual" map to M, Q and S,
                    // and any other mode maps to A.
                    if (dbData.CheckIfModalizedByProductAndCoverageId((string)b["product_code"], (string)b["id"]))
                    {
                        IsModal = true;
                        string pmt = policyXML.PolicyControl.ModePremium;
                        string pg = pmt == "Monthly" ? "M" : pmt == "Quarterly" ? "Q" : pmt == "Semi-Annual" ? "S" : "A";
                        AnnualBenefitAmt = dbData.GetBenefitAmount((string)b["id"], string.Empty, "A", (string)jObject["product_code"], policyXML, null, 0, null, string.Empty, string.Empty, string.Empty, 0.0M, null, childBenefits, "{}");
                        amt = AnnualBenefitAmt * dbData.GetFactor(pg, (string)jObject["product_code"], policyXML.PolicyControl.IssueState); 
                    }
                    else
                    {
                        // A non-modalized item uses its question value as the annual amount.
                        AnnualBenefitAmt = amt;
                    }
                    decimal sbA = 0.0M; //rider
                    // long.TryParse leaves benefitAmt at 0 for a value with decimals such as
                    // "12.5", while the decimal parse keeps 12.5 for the premium.
                    long.TryParse((string)b["question_value"], out benefitAmt);
                    Decimal.TryParse((string)b["question_value"], out sbA);
                    var ben_PS = dbData.Get_PCOMP_By_Product_Data((b["id"]).ToString().Replace("-", " "),
                                    (string)jObject["product_code"], policyXML.PolicyControl.IssueState);
                    // Reset so a component from the main entry or an earlier item is not reused
                    // when this lookup finds nothing.
                    benPCOMP = null;
                    if (ben_PS != null) benPCOMP = ben_PS.FirstOrDefault();
                    var bn_b = new PortalOutputPolicyBenefitInfoBenefit
                    {
                        Premium = IsModal ? amt:sbA,
                        MonthlyPremium = AnnualBenefitAmt * dbData.GetFactor("M", policy.ProductCode, policyXML.PolicyControl.IssueState),
                        QuarterlyPremium = AnnualBenefitAmt * dbData.GetFactor("Q", policy.ProductCode, policyXML.PolicyControl.IssueState),
                        SemiAnnualPremium = AnnualBenefitAmt * dbData.GetFactor("S", policy.ProductCode, policyXML.PolicyControl.IssueState),
                        AnnualPremium = AnnualBenefitAmt,
                        BenefitAmount = benefitAmt,
                        ProductId = (string)b["id"],
                        ProductDesc = (string)b["question_name"],
                        QuoteLabel = "#lblfldamt" + (string)b["id"],
                    };

                    // With a component row, the benefit amount, type, display order and attach
                    // type come from that row.
                    SetPortalOutputBenefitsVal2(benPCOMP, b, bn_b);
                    /*Adding Fee Benefit As Per prodid._spouse Suffix*/

                    if (!prodid.Contains("_spouse"))
                    {
                        lstBenInfo.Add(bn_b);
                    }
                    else if( (b["DISPLAY_FOR_SPOUSE"]).ToString() == "Y")
                    { 
                        bn_b.ProductId += "_spouse";
                        bn_b.QuoteLabel += "_spouse";
                        lstBenInfo.Add(bn_b);
                    }
                    // The item goes to the portal collection and the combined-benefit step whether
                    // or not it joined the list.
                    AddBenefitToPortalCollection(prod_code, jObject, bn_b, policy);
                    AddCombinedBenefitsToPortaloutput(prod_code,bn_b.ProductId, policyXML.PolicyControl.IssueState,jObject,policyXML,dbData,agentInfo,childBenefits);
                
                }
                // Totals are recomputed once after the main entry and all label items are in
                // place.
                SetPremiumTotalsInXML(policyXML, dbData);
                // lstBenInfo is cleared here, so it is valid only during this call.
                lstBenInfo = null;
                benPCOMP = null;
                ben_Pro = null;
                bn = null;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller gets no sign that the
                // benefit was not added.
                DRABEVOApp.LogMessage("ProductsPage.AddBenefitToPolicyXML()", ex);
            }
        }

        /// <summary>
        /// set ext key in portaloutput policy benefit
        /// </summary>
        /// <param name="b">PortalOutputPolicyBenefitInfoBenefit obj</param>
        /// <param name="jObject">JObject obj</param>
        private static void AddExtensionKeysToBenefit(PortalOutputPolicyBenefitInfoBenefit b, JObject jObject)
        {
            //get keys from policy
            string ek1 = "";
            string ek2 = "";
            string ek3 = "";
            string ek4 = "";
            // Each extKeyNField is copied only when present and non-empty; otherwise its key stays
            // "".
            if (jObject["extKey1Field"] != null && (jObject["extKey1Field"]).ToString().Length > 0) ek1 = (jObject["extKey1Field"]).ToString();
            if (jObject["extKey2Field"] != null && (jObject["extKey2Field"]).ToString().Length > 0) ek2 = (jObject["extKey2Field"]).ToString();
            if (jObject["extKey3Field"] != null && (jObject["extKey3Field"]).ToString().Length > 0) ek3 = (jObject["extKey3Field"]).ToString();
            if (jObject["extKey4Field"] != null && (jObject["extKey4Field"]).ToString().Length > 0) ek4 = (jObject["extKey4Field"]).ToString();
            // All four keys are always assigned, so any keys set earlier are replaced, with ""
            // where the form has no value.
            b.ExtKey1 = ek1;
            b.ExtKey2 = ek2;
            b.ExtKey3 = ek3;
            b.ExtKey4 = ek4;
        }

        /// <summary>
        /// set other values in PortalOutputPolicyBenefitInfoBenefit object
        /// </summary>
        /// <param name="benPCOMP">PCOMP obj</param>
        /// <param name="all_b">other benifits obj</param>
        public static void SetPortalOutputBenefitsVal2(PCOMP_GWCMPAUX benPCOMP, JObject all_b, PortalOutputPolicyBenefitInfoBenefit feebn)
        {
            // With no component row the entry is left unchanged.
            if (benPCOMP != null)
            {
                // The benefit amount is always replaced by the minimum web issue amount, whatever
                // amount the label item carried.
                feebn.BenefitAmount = (long)benPCOMP.MIN_ISSUE_AMT_WEB;
                feebn.BenefitType = benPCOMP.FACE_TYPE;
                feebn.DisplayOrder = benPCOMP.DISPLAY_ORDER;
                feebn.BenefitNameType = benPCOMP.ATTACH_TO;
            }
        }

        /// <summary>
        /// Copies display order, attach type and component type from the component row onto bn, and
        /// keeps a nonzero benefit amount, using the minimum web issue amount only when it is zero.
        /// prodid and prodidTemp are not read, and nothing happens when policy, benPCOMP or bn is
        /// null.
        /// </summary>
        public static void SetPortlaOutPutBenefitsVal1(PortalOutputPoliciesPolicy policy, string prodid, string prodidTemp, PCOMP_GWCMPAUX benPCOMP, PortalOutputPolicyBenefitInfoBenefit bn)
        {
            if (policy == null) return;
            if (benPCOMP != null && bn != null)
            {
                bn.DisplayOrder = benPCOMP.DISPLAY_ORDER;
                bn.BenefitNameType = benPCOMP.ATTACH_TO;
                bn.Component_Type = benPCOMP.COMPONENT_TYPE;
                bn.BenefitAmount = bn.BenefitAmount == 0 ? benPCOMP.MIN_ISSUE_AMT_WEB : bn.BenefitAmount;
            }
        }



    }
}
