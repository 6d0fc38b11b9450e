/*
 * Prices one benefit selection from the products page. GetBenefitAmount parses the JSON the page
 * sends and works out the coverage id, benefit amount, uwcls and kdef values and dependants. It
 * then asks DRABEVODatabase for the premium and writes the result onto the matching policy in
 * policyXML. The amount is tried in order from the coverage's own form fields, then the base
 * coverage named by an add_ben value (GetBenefitAmtBaseOnAddBenValue), then the raw "value" field,
 * then a "x:$amount" suffix, and last the table's MAX_ISSUE_AMT_WEB (GetBenefitAmtByCovergaeId). A
 * zero amount is removed through RemoveZeroBenefitAmtFromCollection and RemoveXMLCase. The quote
 * reaches the page as a ShowQuoteAmount script through pageCallback when a web view is given, or
 * is stored in ExecuteJS when it is null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Resources;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    #region Public Class ProductsPageHelper

    /// <summary>
    /// Class comprising of methods relating to products page.
    /// </summary>
    public static partial class ProductsPageHelper
    {

        /// <summary>
        /// Handles one benefit change. It derives the product id and an age/gender suffix from
        /// "id", resolves the amount and rating inputs, and then takes one of two paths. A zero
        /// amount removes the benefit and shows 0. Otherwise the premium is computed along the
        /// modifier or non-modifier path and shown. The benefitsList argument is replaced by a
        /// fresh database lookup before it is read.
        /// </summary>
        public static void GetBenefitAmount(string data, object hybridWebView, PortalOutputPolicy policyXML, List<PortalOutputPoliciesPolicy> portalPolicies, DRABEVODatabase dbData, List<JObject> benefitsList, IPageCallback pageCallback, Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childBenefits, string jSCalls, double totalExecutionTimeInMilliSeconds, Dictionary<string, List<PCOMP_GWCMPAUX>> benefitsListByProduct,AuthResponse agentInfo, List<products> selectedProducts, Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childbenefits = null)
        {
            // Any exception is logged under "ProductsPage.GetBenefitAmount()" and swallowed.
            // Policy changes and scripts made before the failure stay in place, and no quote is
            // shown for this call.
            try
            {
                // data must be a JSON object. The fields read include product_code, id, value,
                // amtlbl, catName and contId, plus many "fld…" form fields whose keys are built
                // from the product code or coverage id.
                JObject jObject = JObject.Parse(data);
                string productCode = (string)jObject["product_code"];
                // prodid is id without its suffix. For example, "ABC:S" gives "ABC" and "ABC_CF_X"
                // gives "ABC". The colon form is checked first, so an id holding both markers is
                // cut at the colon.
                string prodid = jObject["id"].ToString();
                if (prodid.Contains(":"))
                {
                    prodid = jObject["id"].ToString().Split(':')[0];
                }
                else if (prodid.Contains("_CF_"))
                {
                    var prodIdSplit = prodid.Split(new string[] { "_CF_" }, StringSplitOptions.None);
                    prodid = prodIdSplit[0];
                }
                string DisableButtonProductId = "";
                bool isUTIB = false;
                string DisableButton = "";
                // Collects the value of every key that contains "select-cat", skipping the value
                // "none".
                List<string> categocies = new List<string>();
                foreach (KeyValuePair<string, JToken> data1 in jObject)
                {
                    if (data1.Key.Contains("select-cat") && data1.Value.ToString() != "none")
                    {
                        categocies.Add(data1.Value.ToString());
                    }
                }
                // isUTIB ends true only when there is at least one category and none contains
                // "UST". An empty list leaves it false. With ["AB","UST1"], the flag is set true
                // at "AB", then set false at "UST1" and the loop stops.
                foreach (string item in categocies)
                {
                    if (item.Contains("UST"))
                    {
                        isUTIB = false;
                        break;
                    }
                    else
                    {
                        isUTIB = true;
                    }
                }
                // When isUTIB is false, DisableButton names this product code; otherwise it gets
                // an empty string. The script is appended only to the web-view call in the
                // non-modifier branch.
                if (!isUTIB)
                {
                    DisableButtonProductId = (string)jObject["product_code"];
                    DisableButton = string.Format(";DisableButton('{0}')", new object[] { DisableButtonProductId });
                }
                else
                {
                    DisableButtonProductId = "";
                    DisableButton = string.Format(";DisableButton('{0}')", new object[] { DisableButtonProductId });
                }
                // agegender is the text after the colon or after "_CF_" in id, such as "S" from
                // "ABC:S". It stays empty when id has neither marker.
                string agegender = "";
                if (jObject["id"].ToString().Contains(":"))
                {
                    agegender = jObject["id"].ToString().Split(':')[1];
                }
                else if (jObject["id"].ToString().Contains("_CF_"))
                {
                    agegender = jObject["id"].ToString().Split(new string[] { "_CF_" }, StringSplitOptions.None)[1];
                }
                string value = (string)jObject["value"];
                string amtlbl = (string)jObject["amtlbl"];
                // Without a fldSpouse_<product> field, a spouse coverage (marked in prodid or
                // amtlbl) goes on only when agegender is "S". Otherwise the method returns before
                // changing anything.
                if (jObject["fldSpouse_" + productCode] == null)
                {
                    if (prodid.Contains("_spouse") || amtlbl?.Contains("_spouse") == true)
                    {
                        if (agegender != "S")
                            return;
                    }
                }
                string selectedModalBenefitValue = (string)jObject["value"];
                if (selectedModalBenefitValue == null) return;
                if (selectedModalBenefitValue.Contains(":"))
                {
                    string val = selectedModalBenefitValue.Split(':')[1].ToLower();
                    if (val == "k" || val == "p" || val == "s")
                    {
                        selectedModalBenefitValue = selectedModalBenefitValue.Split(':')[0];
                    }
                }
                //Add Policy Benefit to Selected Products
                AddBenefitToSelectedProducts(data, policyXML, portalPolicies, dbData, selectedProducts);

                // The policy entry for this product. The benefit loop, the increase-benefit flags,
                // the base amounts and the premium below are all read from or written to this
                // object.
                PortalOutputPoliciesPolicy policy_add_ben = PolicyXMLHelper.GetPolicyByProduct((string)jObject["product_code"], policyXML);
                // Reloads the benefit rows for the product and issue state, using the first
                // character of ModePremium as the mode. The loop below walks these rows.
                benefitsList = dbData.GetBenefits((string)jObject["product_code"],
                    policyXML.PolicyControl.IssueState,
                    0,
                    policyXML.PolicyControl.ModePremium.Substring(0, 1),
                    policyXML,
                    childBenefits, DRABEVOApp.Agent);
                AddToBenefitsByProductDictionary(productCode, policyXML.PolicyControl.IssueState, policyXML.NameInfo[0].AppAge, dbData, benefitsListByProduct);
                SetCHSHeightAndSmoker(jObject, policy_add_ben, productCode, dbData, policyXML);
                SetCheckBoxFlags(jObject, policy_add_ben, productCode);


                // For each row whose add_ben_value mentions this coverage,
                // selectedModalBenefitValue may be replaced by a form field or by the amount
                // already stored on the policy. The loop never breaks, so the last matching row
                // decides.
                foreach (JObject item in benefitsList)
                {

                    // product_code here is id up to the first '-', so "ABC-X:S" gives "ABC". It is
                    // separate from productCode, which holds the product_code field.
                    string product_code = ((string)jObject["id"])?.Trim();
                    string[] prodArry = product_code.Split('-');
                    if (prodArry.Length > 0)
                        product_code = prodArry[0];
                    if (item["add_ben_value"] != null)
                    {
                        if (((string)item["add_ben_value"]).Contains(product_code) && !product_code.Contains("_spouse"))
                        {
                            int amt = 0;
                            // A value that is not an integer makes the amount come from the "fld"
                            // + row id form field instead.
                            if (!int.TryParse((string)jObject["value"], out amt))
                            {
                                selectedModalBenefitValue = (string)jObject["fld" + (string)item["id"]];
                            }
                            if (dbData.ProductIsBRIVOLIO(productCode))
                            {
                                // For BRIVOLIO products, a choice of "NONE" ends the method without
                                // storing or showing anything.
                                if (selectedModalBenefitValue == "NONE")
                                    return;
                            }
                            List<PortalOutputPolicyBenefitInfoBenefit> baseInfo = new List<PortalOutputPolicyBenefitInfoBenefit>();
                            if (policy_add_ben != null && policy_add_ben.BenefitInfoForInsured != null)
                            {
                                // A stored insured benefit whose ProductId is "fld" + row id
                                // overrides the value with its BenefitAmount. This also overrides
                                // the form field read above.
                                foreach (var benefitInfo in policy_add_ben.BenefitInfoForInsured.ToList())
                                {
                                    string prodCode = (string)item["id"];

                                    if (benefitInfo.ProductId == "fld" + prodCode.Trim() && !prodCode.Contains("_spouse"))
                                    {
                                        selectedModalBenefitValue = benefitInfo.BenefitAmount.ToString();
                                    }
                                }
                            }

                        }
                        // Spouse rows match when id contains "_spouse" and the row's add_ben_value
                        // contains the id with "_spouse" removed. Both this block and the insured
                        // block above can run for the same row.
                        if (((string)jObject["id"]).Contains("_spouse") && ((string)item["add_ben_value"]).Contains(product_code.Replace("_spouse", "")))
                        {
                            // Without a fldSpouse_<product> field the spouse path stops the whole
                            // method here, before any amount is stored.
                            if (jObject["fldSpouse_" + productCode] == null)
                            {
                                return;
                            }
                            int amt = 0;
                            if (!int.TryParse((string)jObject["value"], out amt))
                            {
                                selectedModalBenefitValue = (string)jObject["fld" + (string)item["id"] + "_spouse"];
                            }
                            if (dbData.ProductIsBRIVOLIO(productCode))
                            {
                                if (selectedModalBenefitValue == "NONE")
                                    return;
                            }
                            List<PortalOutputPolicyBenefitInfoBenefit> baseInfo = new List<PortalOutputPolicyBenefitInfoBenefit>();
                            // Spouse benefits on the policy override the value only when the row
                            // id itself contains "_spouse" and ProductId equals "fld" + that id.
                            if (policy_add_ben.BenefitInfoForSpouse != null)
                            {

                                foreach (var benefitInfo in policy_add_ben.BenefitInfoForSpouse.ToList())
                                {

                                    string prodCode = (string)item["id"];
                                    if (benefitInfo.ProductId == "fld" + prodCode.Trim() && prodCode.Contains("_spouse"))
                                    {
                                        selectedModalBenefitValue = benefitInfo.BenefitAmount.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                string DependentsNumber = "";
                string DependentsNumberbenefitnameKey = "";
                amtlbl = (string)jObject["amtlbl"];
                // Increase-benefit settings are copied to the spouse or insured fields of the
                // policy. Anything other than "Yes" resets them to "false" and empty strings, so
                // turning the option off clears older values.
                if (prodid.Contains("_spouse"))
                {
                    if (jObject["IncreaseBenefit" + productCode + "_spouse"] != null && (string)jObject["IncreaseBenefit" + productCode + "_spouse"] == "Yes")
                    {
                        policy_add_ben.IncreaseBenefitsSP = "True";
                        policy_add_ben.IncreaseBenefitAmountSP = (string)jObject["fldIBAmount" + productCode + "_spouse"];
                        policy_add_ben.IncreaseBenefitPolicySP = (string)jObject["fldIBPolicyNumber" + productCode + "_spouse"];
                    }
                    else
                    {
                        policy_add_ben.IncreaseBenefitsSP = "false";
                        policy_add_ben.IncreaseBenefitAmountSP = "";
                        policy_add_ben.IncreaseBenefitPolicySP = "";
                    }
                }
                else
                {
                    if (jObject["IncreaseBenefit" + productCode] != null && (string)jObject["IncreaseBenefit" + productCode] == "Yes")
                    {
                        policy_add_ben.IncreaseBenefits = "True";
                        policy_add_ben.IncreaseBenefitAmount = (string)jObject["fldIBAmount" + productCode];
                        policy_add_ben.IncreaseBenefitPolicy = (string)jObject["fldIBPolicyNumber" + productCode];
                    }
                    else
                    {
                        policy_add_ben.IncreaseBenefits = "false";
                        policy_add_ben.IncreaseBenefitAmount = "";
                        policy_add_ben.IncreaseBenefitPolicy = "";
                    }
                }
                // Dependants are resolved in two hops: add_ben "DependentsNumber" gives a benefit
                // name key, and that key gives the form field that holds the count. The non-BRIVOLIO
                // branch trims the keys; the BRIVOLIO branch uses them as returned.
                if (prodid.Contains("DependentsNumber"))
                {
                    if (!dbData.ProductIsBRIVOLIO(productCode))
                    {
                        // Example: if the first lookup returns "NUMKIDS ", the second lookup uses
                        // "NUMKIDS". The count is then read from "fld" plus that result, and
                        // amtlbl becomes "#lblfldamtNUMKIDS".
                        DependentsNumberbenefitnameKey = dbData.GetProdIdByAddBen("DependentsNumber", (string)jObject["product_code"], policyXML.PolicyControl.IssueState);
                        string prodbenefitname = dbData.GetProdIdByAddBen(DependentsNumberbenefitnameKey.Trim(), (string)jObject["product_code"], policyXML.PolicyControl.IssueState);
                        DependentsNumber = (string)jObject["fld" + prodbenefitname.Trim()];
                        amtlbl = "#lblfldamt" + DependentsNumberbenefitnameKey.Trim();
                    }
                    else
                    {
                        DependentsNumberbenefitnameKey = dbData.GetProdIdByAddBen("DependentsNumber", (string)jObject["product_code"], policyXML.PolicyControl.IssueState);
                        string prodbenefitname = dbData.GetProdIdByAddBen(DependentsNumberbenefitnameKey, (string)jObject["product_code"], policyXML.PolicyControl.IssueState);
                        DependentsNumber = (string)jObject["fld" + prodbenefitname];
                        amtlbl = "#lblfldamt" + DependentsNumberbenefitnameKey;
                    }
                }
                // The test is case-insensitive, so ids containing "FemaleDependentsNumber" match
                // too. prodid is then swapped for the lookup result on prodid + product_code, and
                // amtlbl is rebuilt from it.
                if (prodid.ToLower().Contains("maledependentsnumber"))
                {
                    prodid = dbData.GetProdIdByAddBen(prodid + (string)jObject["product_code"], (string)jObject["product_code"], policyXML.PolicyControl.IssueState);
                    amtlbl = "#lblfldamt" + prodid;
                }
                // Reads the table rows for this coverage, with "dynamic_" removed, and uses only
                // the first row to decide how dependants are read.
                PCOMP_GWCMPAUX[] pcompgwcmpaux = dbData.Get_PCOMP_By_Product_Data(prodid.Replace("dynamic_", ""), (string)jObject["product_code"],
            policyXML.PolicyControl.IssueState).ToArray();
                if (pcompgwcmpaux.Count() > 0)
                {
                    // A slash list that names DependentsNumber joins the form value of each "fld"
                    // + part with "/". The loop appends to DependentsNumber's current value. From
                    // an empty start, "DependentsNumber/KidsAge" with values "2" and "5" builds
                    // "2/5/", and the trailing slash is cut to give "2/5". A missing field adds
                    // nothing between the slashes.
                    if (pcompgwcmpaux[0].ADD_BEN_VALUE.Split('/').Length > 1 && pcompgwcmpaux[0].ADD_BEN_VALUE.Contains("DependentsNumber"))
                    {
                        int i = 0;
                        i = 0;
                        for (i = 0; i < pcompgwcmpaux[0].ADD_BEN_VALUE.Split('/').Length; i++)
                        {
                            DependentsNumber = DependentsNumber + (string)jObject["fld" + pcompgwcmpaux[0].ADD_BEN_VALUE.Split('/')[i]] + "/";
                        }
                        DependentsNumber = DependentsNumber.Substring(0, DependentsNumber.Length - 1);
                        DependentsNumberbenefitnameKey = pcompgwcmpaux[0].ADD_BEN_VALUE;
                    }
                    // An exact "DependentsNumber" value reads the count from fldDependentsNumber
                    // plus the product code, and the key becomes "DependentsNumber".
                    if (pcompgwcmpaux[0].ADD_BEN_VALUE == "DependentsNumber")
                    {
                        DependentsNumber = (string)jObject["fldDependentsNumber" + (string)jObject["product_code"]];
                        DependentsNumberbenefitnameKey = pcompgwcmpaux[0].ADD_BEN_VALUE;
                    }
                }
                string benefitperiod = string.Empty;
                string kdef = string.Empty;
                string coverageid = (string)jObject["id"];
                coverageid = coverageid.Split(':')[0];
                if (coverageid.Contains("KD_"))
                {
                    kdef = (string)jObject["fld" + coverageid];
                }
                else
                {
                    kdef = (string)jObject["fldKD_" + coverageid];
                }

                // TryParse leaves 0 when fld<coverage> is missing or not a whole number, so the
                // fallbacks below can run.
                long benefit_amt = 0;
                long.TryParse(jObject["fld" + coverageid.Replace("KD_", "")]?.ToString(),out benefit_amt);

                // A missing field yields null and is skipped like an empty one, so benefit_amt
                // keeps the base amount then.
                if(!string.IsNullOrEmpty(jObject["fldIBAmount" + coverageid.Replace("KD_", "")]?.ToString()))
                {
                    // A present but non-numeric increase amount makes TryParse set benefit_amt to
                    // 0, which drops the base amount read above.
                    long.TryParse(jObject["fldIBAmount" + coverageid.Replace("KD_", "")]?.ToString(), out benefit_amt);
                }
                bool hasSpecialInstructionsInAddBenValue = false;
                PortalOutputPolicyBenefitInfoBenefit baseBenefit = new PortalOutputPolicyBenefitInfoBenefit();

                // Looked up only when benefit_amt is still 0. A -1 from a BRIVOLIO product is not
                // 0, so it skips the value, suffix and maximum-amount fallbacks below and is later
                // removed as zero.
                benefit_amt = GetBenefitAmtBaseOnAddBenValue(jObject, coverageid.Replace("dynamic_",""), benefit_amt, ref hasSpecialInstructionsInAddBenValue, baseBenefit, policyXML, dbData);

                if (benefit_amt == 0)
                {
                    long output = 0;
                    if (long.TryParse(jObject["value"] != null ? ((string)jObject["value"]) : "", out output))
                    {
                        benefit_amt = output;
                    }
                }
                // Example: a value of "1:$10000" yields 10000. A part after the colon that is not
                // a number makes Convert.ToInt64 throw, and the outer catch ends the method.
                if (benefit_amt == 0 && selectedModalBenefitValue?.Contains(":") == true)
                {
                    benefit_amt = Convert.ToInt64(selectedModalBenefitValue.Split(':')[1].Replace("$", ""));
                }

                // Asks for the table maximum only when the chosen value is not "0" or empty.
                // hasSpecialInstructionsInAddBenValue, set by the add_ben lookup, can block it.
                if (benefit_amt == 0 && selectedModalBenefitValue != "0" && selectedModalBenefitValue != "")
                {
                    benefit_amt = GetBenefitAmtByCovergaeId(jObject, coverageid, benefit_amt, hasSpecialInstructionsInAddBenValue, policyXML.PolicyControl.IssueState, dbData);
                }

                // -1 is the BRIVOLIO marker from GetBenefitAmtBaseOnAddBenValue. It is treated the same
                // as zero, which removes the benefit.
                if (benefit_amt == -1)
                {
                    benefit_amt = 0;
                }
                if (benefit_amt == 0)
                {
                    PortalOutputPoliciesPolicy policy_add = PolicyXMLHelper.GetPolicyByProduct(productCode, policyXML);
                    RemoveZeroBenefitAmtFromCollection(jObject, productCode, policy_add);
                    RemoveXMLCase(data, jObject, hybridWebView, policyXML, dbData, pageCallback, totalExecutionTimeInMilliSeconds);
                    if (hybridWebView != null)
                        pageCallback.addJSScript(hybridWebView, string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                            amtlbl, "0", (string)jObject["catName"], (string)jObject["contId"]) + UpdateModifierPremiums(policy_add_ben, hybridWebView, jObject, dbData, policyXML));
                    else
                        ExecuteJS = string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                        amtlbl, "0", (string)jObject["catName"], (string)jObject["contId"]) + UpdateModifierPremiums(policy_add_ben, hybridWebView, jObject, dbData, policyXML);
                    return;
                }

                string uwcls = (string)jObject["fldUWCLS_" + (string)jObject["product_code"] + (coverageid.Contains("_spouse") ? "_spouse" : "")];
                if (DependentsNumber == null)
                {
                    // The key trims id by two characters. For "ABC:S", coverageid is "ABC" and the
                    // key is "ABC_DEPFLD". For "ABCDE" with no colon, it is "ABC_DEPFLD".
                    DependentsNumber = (string)jObject[coverageid.Substring(0, ((string)jObject["id"]).Length - 2) + "_DEPFLD"];
                }
                if (DependentsNumberbenefitnameKey == null)
                {
                    DependentsNumberbenefitnameKey = (string)jObject[coverageid.Substring(0, ((string)jObject["id"]).Length - 2)];
                }
                string depBen = string.Empty;
                // "_DEPFLD" is 7 characters and "_DEPFLD_spouse" is 14. So "XYZ_DEPFLD" reads
                // fldXYZ, and "XYZ_DEPFLD_spouse" reads fldXYZ_spouse.
                if (coverageid.Contains("_DEPFLD") && !coverageid.Contains("_DEPFLD_spouse"))
                {
                    depBen = (string)jObject["fld" + coverageid.Substring(0, coverageid.Length - 7)];
                }
                if (coverageid.Contains("_DEPFLD_spouse"))
                {
                    depBen = (string)jObject["fld" + coverageid.Substring(0, coverageid.Length - 14) + "_spouse"];
                }
                string spouse_name = null;

                // state starts as the product code and is passed as the state argument to
                // GetBenefitAmount and GetFactor. For a spouse-dependent coverage, the first
                // character of fldSpouse is replaced with "C", so "SAB1" becomes "CAB1".
                string state = (string)jObject["product_code"];
                if (coverageid == "Spouse_DEPFLD" || coverageid.Contains("dynamic_S"))
                {
                    spouse_name = (string)jObject["fldSpouse"];
                    state = "C" + spouse_name.Substring(1);
                }
                // Dependents coverages use fldDependent(s) as the name. The key and count are
                // filled from the generic fields only when the earlier steps left them null.
                if (coverageid == "Dependent(s)_DEPFLD" || coverageid == "DependentsNumber")
                {
                    spouse_name = (string)jObject["fldDependent(s)"];
                    if (DependentsNumberbenefitnameKey == null)
                    {
                        DependentsNumberbenefitnameKey = (string)jObject["fldDependent(s)"];
                    }
                    if (DependentsNumber == null)
                    {
                        DependentsNumber = (string)jObject["fldDependentsNumber"];
                    }
                }
                if (coverageid == "Spouse_DEPFLD" || coverageid.Contains("dynamic_S"))
                {
                    kdef = (string)jObject["fldKD_SCFPR"];
                }
                else if (coverageid == "Dependent(s)_DEPFLD" || coverageid == "DependentsNumber")
                {
                    kdef = (string)jObject["fldKD_CHFPR"];
                }
                else if (coverageid.Contains("KD_"))
                {
                    kdef = (string)jObject["fld" + coverageid];
                }
                else
                {
                    kdef = (string)jObject["fldKD_" + coverageid];
                }
                string spouse = coverageid.Contains("_spouse") ? "_spouse" : "";
                if (kdef == null)
                {
                    kdef = (string)jObject["fldKD_" + (string)jObject["product_code"] + spouse];
                }
                if (kdef == null)
                {
                    kdef = (string)jObject["fldKD_" + (string)jObject["product_code"] + "-"
                        + policyXML.PolicyControl.IssueState + spouse];
                }

                // coverage is prodid without "_spouse" and with hyphens turned into spaces, so
                // "ABC-DEF" becomes "ABC DEF" for the coverage table lookup.
                string coverage = prodid.Replace("_spouse", "").Replace("-", " ");
                List<PCOMP_GWCMPAUX> KDEF_MULTIPLE = dbData.GetCoverageIdInfo((string)jObject["product_code"], policyXML.PolicyControl.IssueState, coverage);
                if (KDEF_MULTIPLE != null && KDEF_MULTIPLE.Count > 0 && KDEF_MULTIPLE[0].KDEF_MULTIPLE == "Y")
                {
                    if (!prodid.Contains("_spouse"))
                    {
                        foreach (KeyValuePair<string, JToken> data1 in jObject)
                        {
                            if (data1.Key.Contains("fldUWCLS") && !data1.Key.Contains("_spouse"))
                            {
                                string value2 = data1.Value.ToString();
                            }
                        }
                    }
                    else
                    {
                        foreach (KeyValuePair<string, JToken> data1 in jObject)
                        {
                            if (data1.Key.Contains("fldUWCLS") && data1.Key.Contains("_spouse"))
                            {
                                string value2 = data1.Value.ToString();
                            }
                        }
                    }
                }
                if (coverageid == "Spouse_DEPFLD" || coverageid.Contains("dynamic_S"))
                {
                    uwcls = (string)jObject["flddynamic_UWCLS_" + spouse_name];
                    DependentsNumberbenefitnameKey = spouse_name;
                }
                if (kdef == null)
                {
                    if (jObject["benefitperiod"] != null)
                    {
                        kdef = ((string)jObject["benefitperiod"].ToArray()[0]).ToString();
                    }
                    else
                    {
                        kdef = "";
                    }

                }
                // A child selection (agegender "K") that has fldDependentsNumber<product> uses
                // that one value as both the count and the key.
                if (jObject["fldDependentsNumber" + productCode] != null && agegender == "K")
                {
                    DependentsNumberbenefitnameKey = (string)jObject["fldDependentsNumber" + productCode];
                    DependentsNumber = (string)jObject["fldDependentsNumber" + productCode];
                }
                decimal basicBenefitAmountSum = 0;
                decimal returnPremium = 0;
                decimal premiumAmountPerThousand = 0;
                decimal premiumAmount = 0;
                // A Description_<id> field replaces depBen with its first child value. This takes
                // priority over the _DEPFLD reads above.
                if (jObject["Description_" + (string)jObject["id"]] != null)
                {
                    depBen = (string)jObject["Description_" + (string)jObject["id"]]?.FirstOrDefault();
                }
                // The modifier test uses id before the colon with "_spouse" removed. Non-modifier
                // coverages get an annual rate ("A"), which is then scaled by the mode factor. For
                // example, an annual 120 with a factor of 0.5 gives a premium of 60.
                if (!dbData.IsModifier(((string)jObject["id"]).Split(':')[0].Replace("_spouse", "")))
                {
                    // Both sums are taken with an empty label: one in the policy's mode and one
                    // annual. The annual sum is passed to the rate call as returnPremium.
                    basicBenefitAmountSum = GetBaseAmountSum("", policyXML.PolicyControl.ModePremium.Substring(0, 1), amtlbl.Contains("_spouse"), policy_add_ben);
                    returnPremium = GetBaseAmountSum("", "A", amtlbl.Contains("_spouse"), policy_add_ben);
                    premiumAmount = (premiumAmountPerThousand = dbData.GetBenefitAmount((string)jObject["id"],
                    selectedModalBenefitValue, "A", state,
                    policyXML, kdef, (int)benefit_amt, uwcls, DependentsNumber, DependentsNumberbenefitnameKey,
                    depBen, returnPremium, policy_add_ben, childBenefits, data)) * dbData.GetFactor(policyXML.PolicyControl.ModePremium.Substring(0, 1),
                                           state, policyXML.PolicyControl.IssueState);
                    if (amtlbl.Contains("_spouse"))
                    {
                        policy_add_ben.BaseAmountSP = basicBenefitAmountSum.ToString();
                    }
                    else
                        policy_add_ben.BaseAmountIN = basicBenefitAmountSum.ToString();
                    // Only a positive premium is written to the policy. Replacement premiums are
                    // still updated and the amount is still shown when it is not positive.
                    if (premiumAmount > 0)
                    {
                        AddBenefitToPolicyXML(policy_add_ben, premiumAmountPerThousand, premiumAmount, jObject, amtlbl, benefit_amt, policyXML, dbData, childBenefits, benefitsList, agentInfo);
                    }
                    string BUTRBINType = UpdateReplacePremiums(policy_add_ben, hybridWebView, jObject, policyXML, dbData);
                    string spouseTotal = "";
                    StringData[] categoryInfoForSpouse = dbData.GetCategoryCopyRidersByProductCode(productCode).ToArray();
                    // For an insured row on a policy with a spouse and copy-rider categories, the
                    // spouse total script is added. The matching spouse rider's premium is added
                    // to the shown amount, so an insured 30 plus a spouse 20 shows 50.
                    if (!amtlbl.Contains("_spouse") && policy_add_ben.Spouse == "True" && categoryInfoForSpouse.Count() > 0)
                    {
                        spouseTotal = AddSpouseRiderTotal(jObject, policyXML, dbData, benefitsList);
                        PortalOutputPolicyBenefitInfoBenefit spouseRider = policy_add_ben.BenefitInfoForSpouse?.Where(p => p.ProductId.Replace("_spouse", "") == prodid).FirstOrDefault();
                        if (spouseRider != null)
                            premiumAmount += spouseRider.Premium;
                    }
                    // The web-view script also carries modifier premiums, the spouse total, the
                    // replacement script and DisableButton. ExecuteJS gets only the
                    // ShowQuoteAmount call.
                    if (hybridWebView != null)
                        pageCallback.addJSScript(hybridWebView, string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                        amtlbl, premiumAmount.ToString(), (string)jObject["catName"], (string)jObject["contId"]) + UpdateModifierPremiums(policy_add_ben, hybridWebView, jObject, dbData, policyXML) + spouseTotal + " "
                     + BUTRBINType + " " + DisableButton);

                    else
                        ExecuteJS = string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                            amtlbl, premiumAmount.ToString(), (string)jObject["catName"], (string)jObject["contId"]);
                }
                else
                {
                    // Modifier path: base sums are taken for this label. The rate is computed
                    // twice, once annually against the annual sum and once in the policy mode
                    // against the modal sum. Both calls pass "{}" instead of the page data.
                    basicBenefitAmountSum = GetBaseAmountSum(amtlbl, policyXML.PolicyControl.ModePremium.Substring(0, 1), amtlbl.Contains("_spouse"), policy_add_ben);
                    returnPremium = GetBaseAmountSum(amtlbl, "A", amtlbl.Contains("_spouse"), policy_add_ben);
                    premiumAmountPerThousand = dbData.GetBenefitAmount((string)jObject["id"],
                    selectedModalBenefitValue, "A", state,
                    policyXML, kdef, (int)benefit_amt, uwcls, DependentsNumber, DependentsNumberbenefitnameKey,
                    depBen, returnPremium, policy_add_ben, childBenefits, "{}");
                    premiumAmount = dbData.GetBenefitAmount((string)jObject["id"],
                    selectedModalBenefitValue, policyXML.PolicyControl.ModePremium.Substring(0, 1), state,
                    policyXML, kdef, (int)benefit_amt, uwcls, DependentsNumber, DependentsNumberbenefitnameKey,
                    depBen, basicBenefitAmountSum, policy_add_ben, childBenefits, "{}");
                    if (amtlbl.Contains("_spouse"))
                    {
                        policy_add_ben.BaseAmountSP = basicBenefitAmountSum.ToString();
                    }
                    else
                        policy_add_ben.BaseAmountIN = basicBenefitAmountSum.ToString();

                    // Unlike the non-modifier path, the benefit is written to the policy whatever
                    // the sign of the premium.
                    AddBenefitToPolicyXML(policy_add_ben, premiumAmountPerThousand, premiumAmount, jObject, amtlbl, benefit_amt, policyXML, dbData, childBenefits, benefitsList,agentInfo);
                    if (hybridWebView != null)
                        pageCallback.addJSScript(hybridWebView, string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                        amtlbl, premiumAmount.ToString(), (string)jObject["catName"], (string)jObject["contId"]));
                    else
                        ExecuteJS = string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                        amtlbl, premiumAmount.ToString(), (string)jObject["catName"], (string)jObject["contId"]);
                    // Only this path appends the script line to jSCalls.
                    jSCalls = jSCalls + string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                        amtlbl, premiumAmount.ToString(), (string)jObject["catName"], (string)jObject["contId"]);
                    jSCalls = jSCalls + Environment.NewLine;
                }

                // Combined benefits are refreshed after either pricing path, once the policy holds
                // the new premium.
                AddCombinedBenefitsToPortaloutput(productCode, coverageid, policyXML.PolicyControl.IssueState, jObject, policyXML, dbData, agentInfo, childBenefits);
                policy_add_ben = null;
                jObject = null;
                uwcls = null;
                DependentsNumber = null;
                DependentsNumberbenefitnameKey = null;
                depBen = null;
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.GetBenefitAmount()", ex);
            }
        }
        /// <summary>
        /// Returns MAX_ISSUE_AMT_WEB from the first table row for the coverage when the amount is 0
        /// and the add_ben token had no extra text. It returns 0 for a "Dropdown" attach_to.
        /// Otherwise it returns benefitAmount unchanged, which is also the result after a logged
        /// exception.
        /// </summary>
        public static long GetBenefitAmtByCovergaeId(JObject jObject, string id, long benefitAmount, bool hasSpecialInstructionsInAddBenValue, string state, DRABEVODatabase dbData)
        {
            try
            {
                string baseamount = (string)jObject["baseamount"];
                if (benefitAmount == 0 && !hasSpecialInstructionsInAddBenValue)
                {
                    string prodId = id;
                    // The spouse trims work on the full id, not the colon-cut value. "ABC_spouse"
                    // gives "ABC" and "ABC_2spouse" gives "ABC". "_2spouse" does not contain
                    // "_spouse", so only one branch applies.
                    prodId = prodId.Split(':')[0];

                    if (id.Contains("_spouse"))
                    {
                        prodId = id.Substring(0, id.Length - 7);
                    }
                    if (id.Contains("_2spouse"))
                    {
                        prodId = id.Substring(0, id.Length - 8);
                    }
                    PCOMP_GWCMPAUX pcomp = new PCOMP_GWCMPAUX();
                    // Hyphens become spaces and "dynamic_" is removed to match the coverage ids in
                    // the table.
                    List<PCOMP_GWCMPAUX> pcomps = dbData.Get_PCOMP_By_Product_Data(prodId.Replace("-", " ").Replace("dynamic_",""), (string)jObject["product_code"], state);
                    if (pcomps != null)
                    {
                        pcomp = pcomps.FirstOrDefault();
                        if (jObject["attach_to"] != null && ((string)jObject["attach_to"]).ToString() == "Dropdown")
                        {
                            return 0;
                        }
                        // A value of "0" keeps the amount at 0. A missing value field throws here,
                        // and the catch returns the amount unchanged.
                        if (pcomp != null && ((string)jObject["value"]).ToString() != "0")
                        {
                            benefitAmount = pcomp.MAX_ISSUE_AMT_WEB;
                        }
                    }
                    pcomp = null;
                    pcomps = null;
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.GetBenefitAmtByCoverageId()", ex);
            }
            return benefitAmount;
        }

        /// <summary>
        /// Drops every entry whose ProductId equals the full id from the spouse array, when id
        /// contains "spouse", or else from the insured array. The array is rebuilt from a list. A
        /// null policy or array leaves everything as it was.
        /// </summary>
        public static void RemoveZeroBenefitAmtFromCollection(JObject jObject, string product_code, PortalOutputPoliciesPolicy policy_add_ben)
        {
            try
            {
                if (policy_add_ben != null)
                {
                    List<PortalOutputPolicyBenefitInfoBenefit> policy_info;
                    if (((string)jObject["id"]).ToString().Contains("spouse"))
                    {
                        if (policy_add_ben.BenefitInfoForSpouse != null)
                        {
                            policy_info = policy_add_ben.BenefitInfoForSpouse?.ToList();
                            if (policy_info != null)
                            {
                                policy_info.RemoveAll(r => r.ProductId == ((string)jObject["id"]).ToString());
                                policy_add_ben.BenefitInfoForSpouse = policy_info.ToArray();
                            }
                        }
                    }
                    else
                    {
                        if (policy_add_ben.BenefitInfoForInsured != null)
                        {
                            policy_info = policy_add_ben.BenefitInfoForInsured?.ToList();
                            if (policy_info != null)
                            {
                                policy_info.RemoveAll(r => r.ProductId == ((string)jObject["id"]).ToString());
                                policy_add_ben.BenefitInfoForInsured = policy_info.ToArray();
                            }
                        }
                    }
                    policy_info = null;
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.RemoveZeroBenefitAmtFromCollection()", ex);
            }
        }
        /// <summary>
        /// Takes the amount from the base coverage that this coverage's add_ben value points to. It
        /// returns -1 for a BRIVOLIO product with no amount, and sets
        /// hasSpecialInstructionsInAddBenValue when the matching token is longer than the id.
        /// </summary>
        public static long GetBenefitAmtBaseOnAddBenValue(JObject jObject, string id, long benefitAmount, ref bool hasSpecialInstructionsInAddBenValue, PortalOutputPolicyBenefitInfoBenefit baseBenefit, PortalOutputPolicy policyXML, DRABEVODatabase dbData)
        {
            try
            {
                // Searches only when no amount was found yet, and otherwise returns the input
                // unchanged.
                if (benefitAmount == 0)
                {
                    // Example: "ABC-DEF_spouse" becomes "ABC-DEF", then "ABC DEF", and idSrch is
                    // "ABC". The search text is "%ABC%".
                    string idSrch = id;
                    if (id.Contains("_spouse"))
                    {
                        idSrch = id.Substring(0, id.Length - 7);
                    }
                    idSrch = idSrch.Replace("-", " ");
                    idSrch = idSrch.Split(' ').FirstOrDefault();
                    string srch = "%" + idSrch + "%";
                    PCOMP_GWCMPAUX pcomp = new PCOMP_GWCMPAUX();
                    List<PCOMP_GWCMPAUX> pcomps = dbData.Get_PCOMP_By_Add_Ban_Value(srch, (string)jObject["product_code"], policyXML.PolicyControl.IssueState);
                    if (pcomps.Count() == 0)
                    {
                        // When no rows exist for the issue state, the search is repeated with the
                        // state "@@".
                        pcomps = dbData.Get_PCOMP_By_Add_Ban_Value(srch, (string)jObject["product_code"], "@@");
                    }
                    if (pcomps.Count() != 0)
                    {
                        List<PortalOutputPolicyBenefitInfoBenefit> policy_info = null;
                        pcomp = pcomps.FirstOrDefault();
                        string baseProductId = string.Empty;
                        // Only the first row is used, and its first slash-separated token
                        // containing idSrch. With "XYZ/ABC" and idSrch "ABC", the token is "ABC",
                        // whose length matches, so the base coverage is read. A token such as
                        // "ABC5" sets the special-instructions flag instead. No matching token
                        // makes Trim throw, which the catch logs.
                        string add_ben_value = pcomp.ADD_BEN_VALUE.Split('/').ToList().Where(w => w.Contains(idSrch)).FirstOrDefault();
                        if (add_ben_value.Trim().Length == idSrch.Length)
                        {
                            hasSpecialInstructionsInAddBenValue = false;
                            PortalOutputPoliciesPolicy policy = PolicyXMLHelper.GetPolicyByProduct(pcomp.PRODUCT_ID, policyXML);
                            // The spouse choice uses the payload id, not the id argument. Spouse
                            // base ids append "_spouse" to the trimmed coverage id, while insured
                            // ids turn its spaces into hyphens.
                            if (((string)jObject["id"]).ToString().Contains("_spouse"))
                            {
                                if (policy.BenefitInfoForSpouse != null)
                                {
                                    policy_info = policy.BenefitInfoForSpouse?.ToList();
                                    baseProductId = pcomp.COVERAGE_ID.Trim() + "_spouse";
                                }
                            }
                            else
                            {
                                if (policy.BenefitInfoForInsured != null)
                                {
                                    policy_info = policy.BenefitInfoForInsured?.ToList();
                                    baseProductId = pcomp.COVERAGE_ID.Trim().Replace(" ", "-");
                                }
                            }
                            if (policy_info != null)
                            {
                                // The first stored benefit with that base id supplies the amount,
                                // truncated to int.
                                PortalOutputPolicyBenefitInfoBenefit benefit = policy_info.Where(w => w.ProductId == baseProductId).FirstOrDefault();
                                if (benefit != null)
                                {
                                    benefitAmount = (int)benefit.BenefitAmount;
                                    baseBenefit = benefit;
                                }
                            }
                            // With nothing stored on the policy, the amount is read from the base
                            // coverage's form field. A non-numeric value throws and is caught.
                            // Without the field, a BRIVOLIO product returns -1 and any other
                            // product returns 0.
                            if (benefitAmount == 0)
                            {
                                if (jObject["fld" + baseProductId] != null && ((string)jObject["fld" + baseProductId]).ToString() != "")
                                {
                                    benefitAmount = Convert.ToInt64(((string)jObject["fld" + baseProductId]).ToString());
                                }
                                else if (dbData.ProductIsBRIVOLIO(((string)jObject["product_code"]).ToString()))
                                {
                                    return -1;
                                }
                                else
                                    return 0;
                            }
                        }
                        else
                        {
                            hasSpecialInstructionsInAddBenValue = true;
                        }
                    }
                    pcomp = null;
                    pcomps = null;
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.GetBenefitAmtBaseOnAddBenValue()", ex);
            }
            return benefitAmount;
        }
    }
    #endregion
}
