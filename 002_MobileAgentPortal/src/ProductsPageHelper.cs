/*
 * Helpers for the products page that keep the policy object and the list of selected products in
 * step with what the user picks in a hybrid web view. Most methods take a JSON string or JObject
 * sent from the page, change the policy objects or the selected-products list, and send JavaScript
 * back through IPageCallback.addJSScript, or into ExecuteJS when no view is given, to refresh
 * amounts, totals and checkboxes. Premiums come from DRABEVODatabase lookups. Spouse copy-rider
 * benefits are built from the insured's benefits and stored on the same policy. Products are added
 * with AddBenefitToSelectedProducts, and most other methods find a product's policy by product
 * code through PolicyXMLHelper.GetPolicyByProduct and skip their policy work when it is not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Xamarin.Forms;
using Xamarin.Auth;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using System.Text;



namespace MobileAgentPortal
{
    public static partial class ProductsPageHelper
    {
        /// <summary>
        /// ShowUPSell has a parameter with this same name, which hides this field inside that
        /// method.
        /// </summary>
        static object _webView;

        /// <summary>
        /// Removes a benefit from the policy, then recalculates premiums and totals and resets the
        /// page's quote amount to 0 for the benefit's label.
        /// </summary>
        public static void RemoveXMLCase(string data, JObject jObject, object hybridWebView, PortalOutputPolicy policyXML, DRABEVODatabase dbData, IPageCallback pageCallback, double totalExecutionTimeInMilliSeconds)
        {

            DateTime removeXMLCaseStart = DateTime.Now;

            // The benefit is removed before the product's policy is looked up, so the removal
            // happens even when no policy matches the product code.
            RemoveBenefitFromXml(data, policyXML);
            string id = (string)jObject["id"];
            string amtlbl = (string)jObject["amtlbl"];
            PortalOutputPoliciesPolicy policy = PolicyXMLHelper.GetPolicyByProduct((string)jObject["product_code"], policyXML);
            if (policy != null)
            {
                // UpdateReplacePremiums returns a script fragment, which is appended to the
                // ShowQuoteAmount call below so both run together.
                string jsColor=UpdateReplacePremiums(policy, hybridWebView, jObject, policyXML, dbData);
                // Totals are rebuilt after the per-benefit premiums have been replaced, so they
                // include the change.
                SetPremiumTotalsInXML(policyXML, dbData);
                // Without a view the policy is still updated, but the page gets no script.
                if (hybridWebView != null)
                {
                    string amount = "0";
                    string catName = (string)jObject["catName"];
                    string contId = (string)jObject["contId"];

                    // Example: amtlbl "lbl1", catName "Cancer", contId "3" gives
                    // ShowQuoteAmount('lbl1',0,'Cancer','3'); followed by the colour script.
                    pageCallback.addJSScript(hybridWebView,
                        String.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');", amtlbl, amount, catName, contId)
                                             + " " + jsColor);
                }
            }

            policy = null;

            DateTime removeXMLCaseEnd = DateTime.Now;
        }


        /// <summary>
        /// Returns the upsell row for the first selected product, in list order, that has one. It
        /// returns null when the list is empty or no product has an upsell.
        /// </summary>
        public static upsell_config CheckForUPSell(List<products> SelectedProducts, DRABEVODatabase db, PortalOutputPolicy pol)
        {
            upsell_config upsell = null;
            foreach (products p in SelectedProducts)
            {
                // The null-conditional operators turn a null result from GetUPSell into null, so
                // the loop moves on to the next product.
                upsell = db.GetUPSell(p.product_code, pol)?.ToList()?.FirstOrDefault();
                if (upsell != null)
                    break;
            }
            return upsell;
        }

        /// <summary>
        /// Decides whether the requested product must be blocked because of the other products in
        /// play. Category 24 and product FEG21 are handled as special cases. It returns true to
        /// block.
        /// </summary>
        public static bool PreventMultipleProducts(PortalOutputPoliciesPolicy[] pols, JObject jObject, List<products> prods)
        {

            // First rule: when any policies exist, block if a selected product is in category 24
            // or the requested product is FEG21. The second pols.Count() test repeats the outer
            // check and does not change the result.
            if (pols != null && pols.Count() > 0 && (prods.Where(p => p.category_id == 24).FirstOrDefault() != null
                    || ((string)jObject["product_code"] == "FEG21" && pols.Count() > 0)))
            {
                return true;
            }

            // Second rule: when the page has a choice in the select-cat-24 field, any product
            // other than FEG21 is blocked.
            if ((string)jObject["select-cat-24"] != null && (string)jObject["select-cat-24"] != "none" && (string)jObject["product_code"] != "FEG21")
            {
                return true;
            }

            // Third rule: FEG21 is blocked when any other select-cat- field holds a value other
            // than "none". Example: select-cat-24 = "x" and select-cat-5 = "none" gives false,
            // while adding select-cat-7 = "y" gives true.
            if ((string)jObject["product_code"] == "FEG21")
            {
                foreach (JProperty prop in jObject.Properties())
                {
                    if (prop.Name.Contains("select-cat-") && prop.Name != "select-cat-24" && prop.Value.ToString() != "none")
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Blocks mixing lines of business. It returns true only when policies exist, lob is
        /// neither null nor empty, and at least one selected product has a different lob. Example:
        /// lob "L" with a selected product whose lob is "H" returns true. With the default empty
        /// lob it always returns false.
        /// </summary>
        public static bool PreventLifeAndHealthProducts(PortalOutputPoliciesPolicy[] pols, JObject jObject, List<products> prods,string lob="")
        {
            if (pols != null && pols.Count() > 0 && lob != null && lob != "" && prods.Where(p => p.lob != lob).FirstOrDefault() != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds a ShowUP call from the upsell row and the two amounts and queues it on the view.
        /// </summary>
        public static void ShowUPSell(object _webView, IPageCallback pageCallback, upsell_config upsell, decimal upamt, decimal upamtsp)
        {
            // The mode maps M to Monthly, Q to Quarterly and S to Semi-Annual. Any other value,
            // including null, becomes Annual.
            string postfix = string.Format("ShowUP('{0}','{1}','{2}','{3}','{4}')",
                upsell.upsell_product_code,
                upsell.benefit_mode == "M" ? "Monthly" : upsell.benefit_mode == "Q" ? "Quarterly" : upsell.benefit_mode == "S" ? "Semi-Annual" : "Annual",
                upamt.ToString(),
                upamtsp.ToString(),
                upsell.benefit_amount);

            pageCallback.addJSScript(_webView, postfix);
        }

        /// <summary>
        /// Checks that spouse data exists and that the spouse's age fits the product, then adds or
        /// removes spouse copy riders. It returns 0 on success and 99 when blocked, with msg set
        /// for the caller to show.
        /// </summary>
        public static int CopyRiders(string data, JObject jObject, ref string msg, object hybridWebView, PortalOutputPolicy policyXML, DRABEVODatabase dbData, IPageCallback pageCallback, List<JObject> benefitsList)
        {
            // Spouse data is present when there is more than one name entry. With exactly two
            // entries the second one must also have a birth date. With three or more entries the
            // birth date is not checked.
            bool isSpouseInfoAvailable = policyXML.NameInfo.Count() > 1;
            if (policyXML.NameInfo.Count() == 2)
                isSpouseInfoAvailable = policyXML.NameInfo[1].BirthDate != null;
            if (!isSpouseInfoAvailable)
            {
                msg = "Please enter spouse information on previous page after saving changes";
                return 99;
            }

            // The age check uses the second name entry, which is the spouse, together with the
            // issue state and the product code.
            int applicantAge = policyXML.NameInfo[1].IssueAgeForSubmission;
            string issueState = policyXML.PolicyControl.IssueState;
            string productCode = (string)jObject["product_code"];
            int applicantMaxAge;
            int applicantMinAge;
            ProductsByAgentState[] products = dbData.GetProductsByStateProductCode(issueState, productCode).ToArray();
            // Only the first row returned for the state and product sets the age limits.
            applicantMaxAge = Convert.ToInt16(products[0].max_age);
            applicantMinAge = Convert.ToInt16(products[0].min_age);

            // Example: min_age 18 and max_age 80 with a spouse age of 85 sets msg to "Product
            // available for ages 18-80", unticks the checkbox and returns 99.
            if (applicantAge < applicantMinAge || applicantAge > applicantMaxAge)
            {
                msg = "Product available for ages " + applicantMinAge + "-" + applicantMaxAge;
                // The checkbox id is "fld" + id + "_" + product code, which must match the element
                // the page created.
                string jqueryCheckedElem = "input[id='fld" + (string)jObject["id"] + "_" + productCode + "']";
                if (hybridWebView != null)
                {
                    // checkboxradio('refresh') redraws the styled checkbox so the cleared state is
                    // shown.
                    pageCallback.addJSScript(hybridWebView,
                        "$(\"" + jqueryCheckedElem + "\").prop('checked',false).checkboxradio('refresh');");
                }
                else
                {
                    // Without a view the script is kept in ExecuteJS instead of being sent.
                    ExecuteJS = "$(\"" + jqueryCheckedElem + "\").prop('checked',false).checkboxradio('refresh');";
                }
                return 99;
            }

            if (hybridWebView != null)
            {
                // AddSpouseRiderTotal both changes the policy and returns the script, so it is
                // called exactly once in each branch.
                pageCallback.addJSScript(hybridWebView, AddSpouseRiderTotal(jObject, policyXML, dbData, benefitsList));
            }
            else
            {
                ExecuteJS = AddSpouseRiderTotal(jObject, policyXML, dbData, benefitsList);
            }
            return 0;
        }

        /// <summary>
        /// Adds or removes spouse copy riders on the product's policy and returns the JavaScript
        /// that updates per-benefit amounts and the category total. It returns an empty string when
        /// no policy matches the product code.
        /// </summary>
        public static string AddSpouseRiderTotal(JObject jObject, PortalOutputPolicy policyXML, DRABEVODatabase dbData, List<JObject> benefitsList)
        {

            //Copy riders follow their primary's issue State and modal premium. 
            //And base premium won't block multiple products check. 

            PortalOutputPoliciesPolicy policy = PolicyXMLHelper.GetPolicyByProduct((string)jObject["product_code"], policyXML);
            // copyRiderPremium holds the modal premium of the current rider, and premiumAmount
            // adds up these modal premiums to give the spouse total.
            decimal copyRiderPremium = 0;
            decimal annualizedCopyRiderPremium = 0;
            decimal premiumAmount = 0;
            string jsFunction = "";
            string premiumLabel = "";
            string postfix = "";
            // The page posts the spouse checkbox under "fldSpouse_" + product code. Only the value
            // "on" adds riders, and any other value, including a missing key, removes them.
            string jsSpouseChecked = (string)jObject["fldSpouse_" + (string)jObject["product_code"]];

            if (policy != null)
            {   // Remove copy riders unless the spouse checkbox is on
                // Removal branch: clears the spouse premiums and benefits and shows each insured
                // benefit's premium on its own again.
                if (jsSpouseChecked != "on")
                {
                    // The Where keeps only the same policy object that was looked up, so just that
                    // policy is changed.
                    foreach (var pol in policyXML.Policies.Where(pol => pol == policy))
                    {
                        if (pol.ProductCode == (string)jObject["product_code"])
                        {
                            //If the Benefit was removed the checkbox setting was not being saved.
                            pol.Spouse = "False";
                            pol.ModePremiumSP = null;
                            pol.AnnualPremiumSP = null;
                            foreach (PortalOutputPolicyBenefitInfoBenefit b
                                in policy.BenefitInfoForInsured)
                            {
                                // Fee benefits, found by " fee" in the lowercased description, get
                                // no ShowQuoteAmount call.
                                if (!b.ProductDesc.ToLower().Contains(" fee"))
                                {
                                    postfix += string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                                        b.QuoteLabel, b.Premium.ToString(), (string)jObject["catName"], (string)jObject["contId"]);
                                }
                            }
                            pol.BenefitInfoForSpouse = null;

                        }
                    }
                    // Example: ModePremiumIN "25.5" gives "<catName> Total, Applicant 1:" followed
                    // by 25.5 formatted as currency for the current culture.
                    premiumLabel = (string)jObject["catName"] + " Total, Applicant 1:"
                            + Convert.ToDecimal(policy.ModePremiumIN).ToString("C");
                    // The C# literal "\\\\" puts two backslashes into the script, and the
                    // JavaScript string turns them into one before the selector is used. The last
                    // argument, 0, is the spouse total.
                    jsFunction = postfix + "ChangeTotals('" + premiumLabel + "', '#cattotal\\\\" + (string)jObject["contId"] + "',0);";

                }
                else //Add Copy Riders for FEG
                {

                    // Add branch: marks the policy as having a spouse, then builds one spouse
                    // benefit for each eligible insured benefit.
                    foreach (var pol in policyXML.Policies.Where(pol => pol == policy))
                    {
                        if (pol.ProductCode == (string)jObject["product_code"])
                        {
                            //If the Benefit was removed the checkbox setting was not being saved.
                            pol.Spouse = "True";
                        }
                    }

                    // This new array replaces the previous spouse benefits instead of being added
                    // to them.
                    List<PortalOutputPolicyBenefitInfoBenefit> benefitInfoForSpouse = new List<PortalOutputPolicyBenefitInfoBenefit>();

                    if (policy.BenefitInfoForInsured != null)
                    {
                        //Insured benefit copied instead of old
                        //This will have issues in one condition when the user does the following
                        //FEG> Gets quote> unselect the risk factor,>Reselect it>Add copy Riders. If we do not
                        //use the policy.BenefitInfo the quote will show updated data instead of prior data.
                        foreach (PortalOutputPolicyBenefitInfoBenefit benefitInfoInsured
                                in policy.BenefitInfoForInsured)
                        {
                            // keyId is parsed again below, so this first TryParse does not affect
                            // which key description is used.
                            int keyId = 0;
                            Int32.TryParse(benefitInfoInsured.ExtKey1, out keyId);
                            string ATTACH_TO = "";
                            PCOMP_GWCMPAUX query = dbData.GetCoverageIdInfo(policy.ProductCode, policyXML.PolicyControl.IssueState, benefitInfoInsured.ProductId).FirstOrDefault();
                            if (query != null)
                            {
                                ATTACH_TO = query.ATTACH_TO;
                            }

                            // Fee benefits and benefits flagged as dependents never get a spouse
                            // copy.
                            if (!benefitInfoInsured.ProductDesc.ToLower().Contains(" fee")
                                && benefitInfoInsured.Dependents != "True")
                            {
                                // A benefit is copied when its ATTACH_TO value is "IS", or when it
                                // is "IN" and the product has no category copy riders. A benefit
                                // with no coverage row has an empty ATTACH_TO and is skipped.
                                if (ATTACH_TO == "IS" || (ATTACH_TO == "IN"
                                        && (dbData
                                                .GetCategoryCopyRidersByProductCode((string)jObject["product_code"])
                                                .ToArray()
                                                .Count() == 0))
                                    )
                                {
                                    PortalOutputPolicyBenefitInfoBenefit benefitInfoSpouse =
                                        new PortalOutputPolicyBenefitInfoBenefit();
                                    // The annual premium is priced with the mode "A" under the
                                    // spouse product id, which is the insured id plus "_spouse".
                                    // When ExtKey1 is numeric the key description comes from
                                    // GetKeyDesc, and otherwise the benefit period is used.
                                    annualizedCopyRiderPremium = (dbData
                                        .GetBenefitAmount(benefitInfoInsured.ProductId + "_spouse",
                                                benefitInfoInsured.BenefitAmount.ToString(),
                                                "A",
                                                policy.ProductCode,
                                                policyXML,
                                                int.TryParse(benefitInfoInsured.ExtKey1, out keyId)
                                                        ? dbData.GetKeyDesc(benefitInfoInsured.ProductId, keyId)
                                                        : benefitInfoInsured.BenefitPeriod,
                                                Convert.ToInt32(benefitInfoInsured.BenefitAmount),
                                                null, null, null, null, 0, policy, null, "{}"));

                                    // A spouse benefit is added only when the annual rate is above
                                    // zero, so benefits with no spouse rate are skipped.
                                    if (annualizedCopyRiderPremium > 0)
                                    {
                                        // When the insured benefit has no annual premium, the
                                        // spouse copy is still added but with every premium set to
                                        // zero.
                                        if (benefitInfoInsured.AnnualPremium > 0)
                                        {
                                            // The modal premium is priced again with the policy's
                                            // current premium mode instead of "A".
                                            copyRiderPremium = (dbData
                                                .GetBenefitAmount(
                                                    benefitInfoInsured.ProductId + "_spouse",
                                                    benefitInfoInsured.BenefitAmount.ToString(),
                                                    policyXML.PolicyControl.ModePremium,
                                                    policy.ProductCode,
                                                    policyXML,
                                                    int.TryParse(benefitInfoInsured.ExtKey1, out keyId)
                                                        ? dbData.GetKeyDesc(benefitInfoInsured.ProductId,
                                                            keyId)
                                                        : benefitInfoInsured.BenefitPeriod,
                                                    Convert.ToInt32(benefitInfoInsured.BenefitAmount),
                                                    null, null, null, null, 0, policy, null, "{}"));
                                            benefitInfoSpouse.AnnualPremium = annualizedCopyRiderPremium;
                                            benefitInfoSpouse.Premium = copyRiderPremium;
                                            // The monthly, quarterly and semi-annual premiums come
                                            // from the annual premium times a factor for the mode,
                                            // benefit and issue state. Example: 120.00 annual with
                                            // a monthly factor of 0.09 gives 10.80.
                                            benefitInfoSpouse.MonthlyPremium = annualizedCopyRiderPremium *
                                                dbData.GetFactor("M",
                                                        benefitInfoInsured.ProductId,
                                                        policyXML.PolicyControl.IssueState)
                                                ;
                                            benefitInfoSpouse.QuarterlyPremium =
                                                annualizedCopyRiderPremium *
                                                dbData.GetFactor("Q",
                                                    benefitInfoInsured.ProductId,
                                                    policyXML.PolicyControl.IssueState);
                                            benefitInfoSpouse.SemiAnnualPremium =
                                                annualizedCopyRiderPremium *
                                                dbData.GetFactor("S",
                                                    benefitInfoInsured.ProductId,
                                                    policyXML.PolicyControl.IssueState);
                                        }
                                        else
                                        {
                                            copyRiderPremium = 0;
                                            benefitInfoSpouse.AnnualPremium = 0;
                                            benefitInfoSpouse.Premium = 0;
                                            benefitInfoSpouse.MonthlyPremium = 0;
                                            benefitInfoSpouse.QuarterlyPremium = 0;
                                            benefitInfoSpouse.SemiAnnualPremium = 0;
                                        }

                                        // The "_spouse" suffix on the label and product id
                                        // separates the copy from its insured benefit.
                                        benefitInfoSpouse.QuoteLabel = benefitInfoInsured.QuoteLabel + "_spouse";
                                        benefitInfoSpouse.ProductId = benefitInfoInsured.ProductId + "_spouse";
                                        benefitInfoSpouse.ProductDesc = benefitInfoInsured.ProductDesc;
                                        benefitInfoSpouse.BenefitAmount = benefitInfoInsured.BenefitAmount;
                                        benefitInfoSpouse.ExtKey1 = benefitInfoInsured.ExtKey1;
                                        benefitInfoSpouse.BenefitType = benefitInfoInsured.BenefitType;

                                        benefitInfoForSpouse.Add(benefitInfoSpouse);

                                        premiumAmount +=
                                            copyRiderPremium;
                                        // The quote amount shown on the insured benefit's label is
                                        // the insured premium plus the spouse premium. Example:
                                        // 10.00 + 8.00 shows 18.00.
                                        postfix += string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                                            benefitInfoInsured.QuoteLabel,
                                            (benefitInfoInsured.Premium + copyRiderPremium).ToString(),
                                            (string)jObject["catName"],
                                            (string)jObject["contId"]);
                                    }
                                }

                            }
                        }
                        // This runs only when the insured benefit list is not null. Without
                        // insured benefits no spouse benefits are written, and the spouse premium
                        // below becomes "0".
                        policy.BenefitInfoForSpouse = benefitInfoForSpouse.ToArray();
                    }
                    // The spouse modal total is stored as text, and the label below converts it
                    // back to a decimal.
                    policy.ModePremiumSP = premiumAmount.ToString();

                    var ModePremiumSpouse = Convert.ToDecimal(policy.ModePremiumSP);
                    var ModePremiumInsured = Convert.ToDecimal(policy.ModePremiumIN);

                    // Example: Applicant 1 at 25.00 and Applicant 2 at 18.00 gives "... Total,
                    // Applicant 1:$25.00 + Applicant 2:$18.00 = $43.00" in a US culture.
                    premiumLabel = (string)jObject["catName"] + " Total, Applicant 1:"
                    + Convert.ToDecimal(policy.ModePremiumIN).ToString("C") + " + Applicant 2:"
                    + Convert.ToDecimal(policy.ModePremiumSP).ToString("C") + " = "
                    + (ModePremiumSpouse + ModePremiumInsured).ToString("C");
                    jsFunction = postfix + "ChangeTotals('" + premiumLabel + "', "
                    + "'#cattotal\\\\" + (string)jObject["contId"] + "',"
                        + policy.ModePremiumSP + ");";

                }
            }

            policy = null;
            return jsFunction;
        }

        /// <summary>
        /// Reads the "cbControl" value from the JSON and queues an UncheckCB call for it. The cast
        /// means the view object must be a HybridWebView, and any other type throws
        /// InvalidCastException.
        /// </summary>
        public static void UncheckCB(string data, object hybridWebView, IPageCallback pageCallback)
        {
            var response = JObject.Parse(data);
            string cbControl = response["cbControl"].ToString();
            pageCallback.addJSScript(hybridWebView, string.Format("UncheckCB(\"{0}\"); ", cbControl));
            ((HybridWebView)hybridWebView).Html += " ";
        }

        /// <summary>
        /// Fills the page template's placeholders with the applicant's name, age, state and gender,
        /// and also the spouse's values when spouseAge is not -1.
        /// </summary>
        public static string PopulateNameInfo(string applicantName, int applicantAge, string spouseName, int spouseAge, string state, string content, PortalOutputPolicy pol)
        {
            StringBuilder sb = new StringBuilder(content);
            sb = sb.Replace("#applname", applicantName);
            sb = sb.Replace("#lblAge", applicantAge.ToString());
            sb = sb.Replace("#lblState", state);
            // The genders are taken from the policy's first and second name entries, not from the
            // parameters.
            sb = sb.Replace("#lblGender", pol.NameInfo[0].Gender);

            if (spouseAge != -1)
            {
                sb = sb.Replace("#spname", spouseName);
                sb = sb.Replace("#splblAge", spouseAge.ToString());
                sb = sb.Replace("#splblGender", pol.NameInfo[1].Gender);
            }
            else
            {
                // With no spouse, the text "spouse:display" is replaced with "display:none", which
                // hides the spouse section.
                sb = sb.Replace("spouse:display", "display:none");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Removes the selected product in the category named by the JSON, together with its
        /// policy. It returns 0 on success, or -1 with msg set on any exception.
        /// </summary>
        public static int ClearBenefitsByCategory(string data, ref string msg, PortalOutputPolicy policyXML, List<products> selectedProducts)
        {
            int cat_id;
            int catOrderInJSON = 0;

            try
            {
                var jObject = JObject.Parse(data);
                // The category id is the third part of the dash-separated name. Example:
                // "select-cat-24" gives 24. A name with fewer than three parts, or a missing key,
                // throws and the method returns -1.
                cat_id = Convert.ToInt16(((String)jObject["cat_name"]).Split('-')[2]);

                var value = (string)jObject["value"];
                // A missing productID key makes this cast throw, which also leads to the -1
                // result.
                var productID = (int)jObject["productID"];

                if (selectedProducts.Where(f => f.category_id == cat_id).Count() > 0)
                {
                    // Only the first selected product in the category is removed.
                    string product_code = selectedProducts.Where(f => f.category_id == cat_id).First().product_code;

                    // Policies is an array, so it is copied into a list to remove the policy and
                    // then stored back as a new array.
                    List<PortalOutputPoliciesPolicy> pols = policyXML.Policies.ToList();
                    PortalOutputPoliciesPolicy pol = PolicyXMLHelper.GetPolicyByProduct(product_code, policyXML);
                    pols.Remove(pol);
                    policyXML.Policies = pols.ToArray();

                    selectedProducts.Remove(selectedProducts.Where(f => f.product_code == product_code).First());

                }

                return catOrderInJSON;
            }
            catch (Exception ex)
            {
                msg = "Error clearing prod.";
                DRABEVOApp.LogMessage("ProductsPage.ClearBenefitsByCategory()", ex);
                return -1;
            }
        }

        /// <summary>
        /// Clears all spouse benefits, premiums and spouse flags on the policy. Nothing is reset
        /// unless the policy has spouse benefits. The data is parsed first, so invalid JSON throws
        /// even when the policy is null.
        /// </summary>
        public static void ClearSpouseBenefits(string data, PortalOutputPoliciesPolicy policy)
        {
            var jObject = JObject.Parse(data);

            if (policy == null)
            {
                return;
            }

            if (policy.BenefitInfoForSpouse != null)
            {
                policy.BenefitInfoForSpouse = null;
                policy.AnnualPremiumSP = null;
                policy.AppFeeSP = null;

                // Reset benefit info for spouse.
                policy.ModePremiumSP = null;
                policy.Spouse = "False";

                policy.EighteenPlusSpouse = null;
                policy.SmokerSpouse = null;
                policy.UwClassSpouse = null;
            }
        }
        /// <summary>
        /// Records the chosen premium mode, works out the product's category and ordering, and adds
        /// the product and its policy when the product is not already selected.
        /// </summary>
        public static void AddBenefitToSelectedProducts(string data, PortalOutputPolicy policyXML, List<PortalOutputPoliciesPolicy> portalPolicies, DRABEVODatabase dbData, List<products> selectedProducts)
        {
            try
            {
                var jObject = JObject.Parse(data);

                // Update premium modes.
                policyXML.PolicyControl.ModePremium = (string)jObject["Modal Select"];

                int category_id = 0;
                // Each select-cat- field with a value other than "none" sets the category, so the
                // last one in JSON order is kept.
                foreach (KeyValuePair<string, JToken> prop in jObject)
                {
                    if (prop.Key.Contains("select-cat-") && ((string)prop.Value) != "none")
                    {
                        // Example: "select-cat-12" gives 12. Parse errors are thrown on to the
                        // caller.
                        try { category_id = Convert.ToInt16(prop.Key.Split('-')[2]); }
                        catch (FormatException e)
                        {
                            throw e;
                        }
                        catch (Exception e)
                        {
                            throw e;
                        }
                    }
                }

                // get category order order and product order from products table
                int cat_order = 0;
                int? product_order = 0;
                string company_code = "";
                string lob = "";
                List<products> prods = dbData.GetProductByProductCode((string)jObject["product_code"]);
                // When exactly one product row matches the code, its category overrides the one
                // taken from the form, along with its ordering, company and line of business. With
                // zero rows or several rows the form value and the defaults stay.
                if (prods.Count() == 1)
                {
                    category_id = prods.First().category_id;
                    cat_order = prods.First().category_order;
                    product_order = prods.First().product_order;
                    company_code = prods.First().company_code;
                    lob = prods.First().lob;
                }

                int pid = 0;
                if (jObject["productID"] != null)
                {
                    // A productID that cannot be parsed leaves pid at 0.
                    int.TryParse(jObject["productID"].ToString(), out pid);
                }



                // Add the product selection to the selectedProducts list.
                if (selectedProducts.FindIndex(p => p.product_code == (string)jObject["product_code"]) == -1)
                {
                    selectedProducts.Add(new products()
                    {
                        product_code = (string)jObject["product_code"],
                        marketing_name = (string)jObject["catName"],
                        category_id = category_id,
                        id = pid,
                        category_order = cat_order,
                        product_order = product_order,
                        company_code = company_code,
                        lob = lob
                    });


                    selectedProducts = selectedProducts.OrderBy(o => o.category_order).ThenBy(t => t.product_order).ToList();

                    // The policy is added with the same category and company code that were stored
                    // on the new selected product.
                    PolicyXMLHelper.AddPolicyByProduct((string)jObject["product_code"], (string)jObject["catName"],
                        category_id.ToString(), policyXML, portalPolicies, company_code);

                }

                prods = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Splits the benefit id into its benefit part and an optional type after ':'. Spouse
        /// benefits (type "S") are blocked until spouse data exists, and the rest of the work goes
        /// to GetBenefitAmount. Exceptions are logged and then thrown on.
        /// </summary>
        public static void GetBenefitAmountCheckSpouseFirst(ProductsPage p, string data, object hybridWebView, PortalOutputPolicy policyXML, List<PortalOutputPoliciesPolicy> portalPolicies, DRABEVODatabase dbData,
            IPageCallback pageCallback,
            List<JObject> benefitsList,
            Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childBenefits,
            String jSCalls, double totalExecutionTimeInMilliSeconds,
                Dictionary<string, List<PCOMP_GWCMPAUX>> benefitsListByProduct, AuthResponse agentInfo, List<products> selectedProducts)
        {
            try
            {
                //Validate if spouse info is entered before adding spouse benefits
                JObject jObject = JObject.Parse(data);
                string product_code = (string)jObject["product_code"];
                // Example: id "123:S" gives benefit_id "123" and type "S". An id with no ':' gives
                // an empty type, which skips the spouse check.
                string benefit_id = ((string)jObject["id"]).Split(':')[0];

                string type = "";
                if (((string)jObject["id"]).Contains(":"))
                    type = ((string)jObject["id"]).Split(':')[1];

                string element = jObject["element"].ToString();
                // This is the same spouse-data rule that CopyRiders uses.
                bool isSpouseInfoAvailable = policyXML.NameInfo.Count() > 1;
                if (policyXML.NameInfo.Count() == 2)
                    isSpouseInfoAvailable = policyXML.NameInfo[1].BirthDate != null;
                if (!isSpouseInfoAvailable && type == "S")
                {
                    p.display("", "Please go back to previous page and enter spouse info", "OK");
                    // RefreshSelect on the posted element resets the dropdown on the page after
                    // the message.
                    string js = string.Format("RefreshSelect('{0}');", element);
                    pageCallback.addJSScript(hybridWebView, js);
                    return;
                }

                // GetBenefitAmount does the pricing for both the insured and spouse cases, and
                // null is passed as its last argument.
                GetBenefitAmount(data, hybridWebView, policyXML, portalPolicies, dbData, benefitsList, pageCallback, childBenefits,
                    jSCalls, totalExecutionTimeInMilliSeconds, benefitsListByProduct, agentInfo, selectedProducts, null);
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.GetBenefitAmountCheckSpouseFirst()", ex);
                throw ex;
            }
        }
    }
}
