/*
 * Builds, checks and prices the quote data for the products page. Most methods read or change a
 * PortalOutputPolicy passed in by the caller. SaveQuoteAndPolicy first copies extra named persons
 * from the posted JSON into the policy's name list, then adds summary fields for the primary and
 * the spouse and passes everything to PolicyXMLHelper.SavePolicy. ValidateSpouseBenefitList checks
 * that a second applicant exists and fits the product's age limits, and pushes jQuery snippets to
 * a web view that uncheck or reveal page controls. CalculateUWCLSAmount prices a benefit through
 * the database, posts the mode-adjusted amount to the page and records benefit, underwriting and
 * zip data on the policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public static partial class ProductsPageHelper
    {
        /// <summary>
        /// Copies extra persons from the posted quote JSON into policyXML.NameInfo and replaces any
        /// entries added this way before (NameType starting with "X"). Keys are matched by a suffix
        /// taken from the raw JSON text, and every person after the first uses an "n_" prefix.
        /// </summary>
        public static void SaveMultipleNameInfo(
            string data,
            DRABEVODatabase dbSavedData,
            PortalOutputPolicy policyXML)
        {
            try
            {
                JObject quoteJSON = JObject.Parse(data);
                var formattedString = "";
                var indexString = "";
                var fName = data.IndexOf("FirstName");
                var fIndex = data.IndexOf("\"", fName);
                var spouseCount = 0;

                // The suffix is whatever follows the first "FirstName" in the raw text, up to the
                // next quote. For a key "FirstName_x", fName points at the F and fIndex at the
                // key's closing quote, so the substring "FirstName_x" becomes "_x".
                formattedString = data.Substring(fName, fIndex - fName).Replace("FirstName", "");

                // A suffix containing "$" skips the whole copy and leaves NameInfo as it was.
                if (!formattedString.Contains("$"))
                {
                    List<PortalOutputPolicyNameInfoName> aList = policyXML.NameInfo.ToList();
                    // Removing the earlier "X" entries first keeps repeated saves from piling up
                    // copies. Entries of other types, such as "IN" or "SP", stay.
                    aList.RemoveAll(o => o.NameType.StartsWith("X"));
                    // The loop stops at the first index whose FirstName key is missing, so persons
                    // must be numbered without gaps: "FirstName"+suffix, then
                    // "1_FirstName"+suffix, "2_FirstName"+suffix and so on.
                    while (quoteJSON[indexString + "FirstName" + formattedString] != null)
                    {
                        var nameInfoName = new PortalOutputPolicyNameInfoName();
                        nameInfoName.FirstName = quoteJSON[indexString + "FirstName" + formattedString].ToString();
                        nameInfoName.MiddleName = quoteJSON[indexString + "MidInit" + formattedString].ToString();
                        // MidInit, LastName and Relationship must exist for each person. A missing
                        // key gives null and ToString throws. The empty catch absorbs that, and
                        // because NameInfo is only reassigned after the loop, the policy keeps its
                        // previous names.
                        nameInfoName.LastName = quoteJSON[indexString + "LastName" + formattedString].ToString();

                        if (quoteJSON[indexString + "BirthDate" + formattedString] != null)
                        {
                            // Empty birth dates are skipped, so DateTime.Parse only sees non-empty
                            // text. Text that cannot be parsed still throws into the catch.
                            if (quoteJSON[indexString + "BirthDate" + formattedString]?.ToString() != "")
                            {
                                nameInfoName.BirthDate = DateTime.Parse(quoteJSON[indexString + "BirthDate" + formattedString].ToString());
                            }
                        }

                        if (quoteJSON["fld" + indexString + "Gender" + formattedString] != null)
                        {
                            // A gender field value of "1" maps to "F". Any other value maps to
                            // "M".
                            nameInfoName.Gender = (quoteJSON["fld" + indexString + "Gender" + formattedString].ToString() == "1") ? "F" : "M";
                        }

                        nameInfoName.Rela = quoteJSON[indexString + "Relationship" + formattedString].ToString();
                        // NameType X0, X1, ... follows the loop order. After the first person
                        // indexString becomes "1_", after the second "2_".
                        nameInfoName.NameType = "X" + spouseCount.ToString();
                        aList.Add(nameInfoName);
                        spouseCount++;
                        indexString = spouseCount.ToString() + "_";
                    }
                    // The policy receives the new array only here, so a failure in the middle of
                    // the loop changes nothing.
                    policyXML.NameInfo = aList.ToArray();
                }
                                
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Saves the quote and policy using productsPage's saved quote and policy ids, and returns
        /// the long result of PolicyXMLHelper.SavePolicy. The posted JSON gets display fields added
        /// before it is serialized back to a string.
        /// </summary>
        public static long SaveQuoteAndPolicy(
            string data,
            ProductsPage productsPage,
            DRABEVODatabase dbSavedData,
            PortalOutputPolicy policyXML,
            AuthResponse agentInfo,
            List<products> selectedProducts,
            ILoginStoreService loginService,
            List<JObject> benefitsList)
        {
            try
            {
                if (data.Contains("FirstName"))
                {
                    // Runs before SavePolicy, so the added "X" names are part of the policyXML
                    // that is saved.
                    SaveMultipleNameInfo(data, dbSavedData, policyXML);
                }
                JObject quoteJSON = JObject.Parse(data);
                // First throws InvalidOperationException when no "IN" name exists. The catch logs
                // and rethrows it, so a primary applicant is required.
                var nameInfoName = policyXML.NameInfo.Where(o => o.NameType == "IN").First();
                if (nameInfoName != null)
                {
                    // JObject.Add throws if the property already exists, so the posted data must
                    // not already contain applname, lblState or lblAge; the same holds for the
                    // spouse keys below.
                    quoteJSON.Add("applname", nameInfoName.FirstName + " " + nameInfoName.LastName);
                    quoteJSON.Add("lblState", policyXML.PolicyControl.IssueState);
                    quoteJSON.Add("lblAge", nameInfoName.AppAge.ToString());
                }
                // FirstOrDefault() returns null when no "SP" name exists, so the else branch below
                // is reached in that case.
                nameInfoName = policyXML.NameInfo.Where(o => o.NameType == "SP").FirstOrDefault();
                if (nameInfoName != null)
                {
                    quoteJSON.Add("spname", (nameInfoName.FirstName + " " + nameInfoName.LastName).Trim());
                    // An AppAge of -1 is treated as an unknown age and sent as an empty label, not
                    // as "-1".
                    if (nameInfoName.AppAge == -1)
                    {
                        quoteJSON.Add("splblAge", "");
                    }
                    else
                    {
                        quoteJSON.Add("splblAge", nameInfoName.AppAge.ToString());
                    }
                }
                else
                {
                    quoteJSON.Add("spname", "");
                    quoteJSON.Add("splblAge", "");
                }

                // The benefits list is serialized to a JSON string and stored as a string value,
                // so it ends up as nested text once the outer object is serialized again.
                quoteJSON.Add("QuoteBenefitsList", JsonConvert.SerializeObject(benefitsList));
               
                return PolicyXMLHelper.SavePolicy(JsonConvert.SerializeObject(quoteJSON), productsPage.SavedQuoteId, productsPage.SavedPolicyId, dbSavedData, policyXML,  agentInfo,selectedProducts, loginService);
            }
            catch (Exception ex)
            {
                // Failures are logged under the page's name and rethrown, so the caller still sees
                // them.
                DRABEVOApp.LogMessage("ProductsPage.SaveQuoteAndPolicy()", ex);
                throw ex;
            }
        }


        /// <summary>
        /// Returns an empty string when the spouse selection for the product in data is acceptable,
        /// and a message for the user otherwise. When a web view is given, failures also run a
        /// jQuery snippet that unchecks the product's second-applicant checkbox, and a passing
        /// catid 3 check shows that product's second-applicant section.
        /// </summary>
        public static string ValidateSpouseBenefitList(string data, PortalOutputPolicy policyXML, DRABEVODatabase dbData, object hybridWebView = null)
        {
            var errorMessage = String.Empty;
            try
            {
                var product_JSON = JObject.Parse(data);

                // is there 2 NameInfo elements? meaning there is a spouse applicant info
                var spouseOK = (policyXML.NameInfo.Count() > 1);
                var product_code = (string)product_JSON["product_code"];
                // The same uncheck script is reused by every failure branch below.
                var pJSCodeToExecute = "$('.addSecondApplicant_" + product_code + "').prop('checked', false).checkboxradio('refresh');";
                // does spouse applicant info contain an issue age?
                if (policyXML.NameInfo.Count() == 2)
                {
                    // With exactly two names, the spouse counts only if it has a birth date. With
                    // three or more names the count alone is enough and no birth date is checked.
                    spouseOK = (policyXML.NameInfo[1].BirthDate != null);
                }

                // if no spouse applciant info (and the spouse add 'flag' was checked on product selection - which is why we're here
                if (!spouseOK)
                {
                    // we don't have a spouse name - let user know
                    if(hybridWebView != null)
                    {
                        DRABEVOApp.PageCallback.addJSScript(hybridWebView, pJSCodeToExecute);
                    }
                    errorMessage = "Please enter spouse information on previous page after saving changes";
                }
                else if (BRIVOLIOProductAndSpouseOlder(data, policyXML))
                {
                    // Check if the Product is BRIVOLIO or UHC and the spouse is older than the primary
                    errorMessage = "Please go back to previous page and enter older spouse as primary";
                }
                else
                {
                    // This branch is only reached with at least two names, so index 1 exists and
                    // is taken as the spouse.
                    var spouseAge = policyXML.NameInfo[1].IssueAgeForSubmission;

                    var state = policyXML.PolicyControl.IssueState;
                    var dbProd = dbData.GetProductsByStateProductCode(state, product_code);
                    var productsByAppState = dbProd.ToArray();
                    // The limits come from the first row returned for the state and product code.
                    // An empty result makes productsByAppState[0] throw, and the catch turns that
                    // into the returned message. Convert.ToInt16 throws OverflowException for
                    // values outside -32768..32767.
                    var spouseMaxAge = Convert.ToInt16(productsByAppState[0].max_age);
                    var spouseMinAge = Convert.ToInt16(productsByAppState[0].min_age);
                    // Example: with limits 18 and 64 and a spouse issue age of 70, the message is
                    // "Product available for ages 18-64".
                    if (spouseAge < spouseMinAge || spouseAge > spouseMaxAge)
                    {
                        // spouse issue age is not acceptable by quote product selected
                        // remove the spouse add flag from the current product being submitted
                        if (hybridWebView != null)
                        {
                            DRABEVOApp.PageCallback.addJSScript(hybridWebView, pJSCodeToExecute);
                        }
                        errorMessage = "Product available for ages " + spouseMinAge + "-" + spouseMaxAge;
                    }
                    else
                    {
                        // the issue age for spouse is acceptable by the product catid 3 contains a medsupage check
                        
                        if (productsByAppState[0].catid == 3)
                        {
                            // the policyXML.NameInfo record has a medsupage for the spouse - check this as well
                            // catid == 3 then this is a med_supp product
                            if (policyXML.NameInfo[1].MedSupAge < productsByAppState[0].min_age || policyXML.NameInfo[1].MedSupAge > productsByAppState[0].max_age)
                            {
                                // they failed the medsupage part of the requirements
                                if (hybridWebView != null)
                                {
                                    DRABEVOApp.PageCallback.addJSScript(hybridWebView, pJSCodeToExecute);
                                }
                                
                                // Unlike the issue-age message, this one is wrapped in single
                                // quotes.
                                errorMessage = string.Format("'Product available for ages {0} - {1}'", productsByAppState[0].min_age, productsByAppState[0].max_age);
                            }
                            else
                            {
                                if (hybridWebView != null)
                                {
                                    // Shows the section instead of unchecking it and leaves
                                    // errorMessage empty, so this branch is a pass. Products whose
                                    // catid is not 3 pass without any script.
                                    DRABEVOApp.PageCallback.addJSScript(hybridWebView, "$('.APSecondAppl_" + product_code + "').show();");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.ValidateSpouseBenefitList()", ex);
                // Exceptions become the returned message, so a non-empty return may be exception
                // text rather than a validation message.
                errorMessage = ex.Message;
            }
            return errorMessage;
        }
        /// <summary>
        /// Runs the same spouse-presence, older-spouse and issue-age checks as
        /// ValidateSpouseBenefitList, but returns at the first failure, touches no web view and
        /// skips the catid 3 MedSupAge check.
        /// </summary>
        public static string xValidateSpouseBenefitList(string data, PortalOutputPolicy policyXML, DRABEVODatabase dbData)
        {
            try
            {
                var product_JSON = JObject.Parse(data);

                // is there 2 NameInfo elements? meaning there is a spouse applicant info
                var spouseOK = (policyXML.NameInfo.Count() > 1);

                // does spouse applicant info contain an issue age?
                if (policyXML.NameInfo.Count() == 2)
                {
                    spouseOK = (policyXML.NameInfo[1].BirthDate != null);
                }

                // if no spouse applciant info (and the spouse add 'flag' was checked on product selection - which is why we're here
                if (!spouseOK)
                {
                    // we don't have a spouse name - let user know

                    return "Please enter spouse information on previous page after saving changes";
                }
                else if (BRIVOLIOProductAndSpouseOlder(data, policyXML))
                {
                    // Check if the Product is BRIVOLIO or UHC and the spouse is older than the primary
                    return "Please go back to previous page and enter older spouse as primary";
                }
                else
                {
                    var spouseAge = policyXML.NameInfo[1].IssueAgeForSubmission;

                    var state = policyXML.PolicyControl.IssueState;
                    var dbProd = dbData.GetProductsByStateProductCode(state, (string)product_JSON["product_code"]);
                    var productsByAppState = dbProd.ToArray();
                    var spouseMaxAge = Convert.ToInt16(productsByAppState[0].max_age);
                    var spouseMinAge = Convert.ToInt16(productsByAppState[0].min_age);
                    if (spouseAge < spouseMinAge || spouseAge > spouseMaxAge)
                    {
                        // spouse issue age is not acceptable by quote product selected
                        return "Product available for ages " + spouseMinAge + "-" + spouseMaxAge;
                    }
                    else
                    {
                        // the issue age for spouse is acceptable by the product
                        return "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs under the same name as ValidateSpouseBenefitList, so log entries from the
                // two methods look alike.
                DRABEVOApp.LogMessage("ProductsPage.ValidateSpouseBenefitList()", ex);
                return ex.Message;
            }
        }
        ///<summary>
        ///UCSF, UCSI OR UHCI products have age and spouse validation
        /// </summary>
        private static bool BRIVOLIOProductAndSpouseOlder(string data, PortalOutputPolicy policyXML)
        {
            try
            {
                // The result is true only when the product code contains one of the listed
                // fragments and the spouse's rounded AppAge is greater than the primary's.
                var result = false;
                var product_JSON = JObject.Parse(data);
                var product_code = (string)product_JSON["product_code"];
                // Contains matches a fragment anywhere in the code, so a code such as "UCSFA2"
                // also qualifies.
                if (product_code.Contains("UCSFA") || product_code.Contains("UCSFB") || product_code.Contains("UCSFC") || product_code.Contains("UCSFD"))
                {
                    result = true;
                }
                else if (product_code.Contains("UCSIA") || product_code.Contains("UCSIB") || product_code.Contains("UCSIC") || product_code.Contains("UCSID"))
                {
                    result = true;
                }
                else if (product_code.Contains("UHCIA") || product_code.Contains("UHCIB") || product_code.Contains("UHCIC") || product_code.Contains("UHCID") || product_code.Contains("UHCIE") || product_code.Contains("UHCIF"))
                {
                    result = true;
                }

                // Math.Round rounds half to even by default: a primary at 64.5 becomes 64 and a
                // spouse at 64.6 becomes 65, so the spouse counts as older. Reading index 1 needs
                // at least two names, which both callers check first.
                int primaryAge = (int)Math.Round(policyXML.NameInfo[0].AppAge, 0);
                int spouseAge = (int)Math.Round(policyXML.NameInfo[1].AppAge, 0);

                if (result == true && spouseAge > primaryAge)
                {
                    return true;
                }
                else
                {
                    return false;
                }
              
               

            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.BRIVOLIOProductAndSpouseOlder()", ex);
                // The rethrown exception reaches ValidateSpouseBenefitList's catch, which returns
                // its message.
                throw ex;
            }
        }

        /// <summary>
        /// Turns dependent field definitions into JSON option objects for the page. Each field
        /// yields one object, except "select" fields, which yield one object per allowed value.
        /// </summary>
        public static List<JObject> BuildJSONForDependentFields(IEnumerable<JObject> dependentfields, string state, string policysource,DRABEVODatabase dbData)
        {
            try
            {
                // The counter gives each field a 1-based "amt". All options expanded from the same
                // field share that number.
                int dependentFieldCounter = 0;
                List<JObject> resultsJSON = new List<JObject>();
                List<benefit_values> benefitValues = new List<benefit_values>();
                foreach (JObject field in dependentfields)
                {
                    JObject jsonData = new JObject();
                    jsonData.Add("id", field["id"]);

                    // If the flag is appended for dynamic
                    string controltype = ((string)field["CONTROL_TYPE"]).ToLower().Replace("dynamic_", "");
                    if (((string)field["CONTROL_TYPE"]).ToLower().StartsWith("dynamic_"))
                    {
                        jsonData.Add("dynamic", "true");
                    }

                    // Only the third '/' segment of the lower-cased type is kept:
                    // "STATIC/FORM/SELECT" becomes "select". Fewer than three segments give an
                    // empty type, which falls to the default case.
                    controltype = controltype.Split('/').Length >= 3 ? controltype.Split('/')[2] : string.Empty;
                    jsonData.Add("type", controltype); //remove the 'static/' or 'dynamic/' to just get the tag name for the dependenOn control
                    if (policysource == "web")
                    {
                        jsonData.Add("question_name", "");
                        jsonData.Add("display_name", "");
                        jsonData.Add("modalized", field["MODALIZED"]);
                    }
                    else
                    {
                        string lastBenifitName = "";
                        // When the source is not "web", both names are set to the last '/' segment
                        // of DISPLAY_NAME. For example, "Riders/Accident/Spouse Benefit" gives
                        // "Spouse Benefit".
                        var QuestionNameData = (((string)field["DISPLAY_NAME"])).Split('/');
                        if (QuestionNameData.Length > 0)
                            lastBenifitName = QuestionNameData[QuestionNameData.Length - 1];
                        jsonData.Add("question_name", lastBenifitName);
                        jsonData.Add("display_name", lastBenifitName);
                    }

                    // question_value starts as the minimum amount. The select expansion overwrites
                    // it for each option.
                    jsonData.Add("question_value", field["MIN_ISSUE_AMT_WEB"]);

                    jsonData.Add("amt", dependentFieldCounter += 1);

                    // The null-conditional lets fields without INCREMENT_USE skip the lookup.
                    // Benefit values are looked up by the trimmed COVERAGE_ID and the state.
                    if (((string)field["INCREMENT_USE"])?.Trim().ToLower() == "config")
                    {
                        benefitValues = dbData.GetBenefitValues(((string)field["COVERAGE_ID"]).Trim(), state).ToList();
                    }

                    switch (controltype)
                    {
                        case "select":
                            // Here INCREMENT_USE is trimmed without a null check, so a select
                            // field must have it.
                            if (((string)field["INCREMENT_USE"]).Trim().ToLower() == "config")
                            {
                                foreach (var options in benefitValues)
                                {
                                    // FromObject makes a separate copy for each option, so setting
                                    // one option's values does not change jsonData or the other
                                    // options.
                                    JObject newJData = JObject.FromObject(jsonData);
                                    newJData["question_value"] = options.value;
                                    newJData["display_name"] = options.value;
                                    resultsJSON.Add(newJData);
                                }
                            }
                            else
                            {
                                int start = 0;
                                int min = (int)field["MIN_ISSUE_AMT_WEB"];
                                int max = (int)field["MAX_ISSUE_AMT_WEB"];
                                int unit = 1;
                                // For value type "U", min and max count units: min 1 and max 3
                                // with a unit of 5000 yield 5000, 10000 and 15000. Other types use
                                // the bounds as they are and still step by VALUE_OF_BEN_UNIT.
                                if (((string)field["VALUE_TYPE"]).Trim() == "U")
                                {
                                    unit = (int)field["VALUE_OF_BEN_UNIT"];
                                    min = (min * unit);
                                    max = (max * unit);
                                }
                                start = min;
                                // max is included only when a step lands on it exactly. With min
                                // 1000, max 2500 and step 1000, the options are 1000 and 2000.
                                while (start <= max)
                                {
                                    JObject newJData = JObject.FromObject(jsonData);
                                    newJData["question_value"] = start;
                                    resultsJSON.Add(newJData);

                                    start += (int)field["VALUE_OF_BEN_UNIT"];
                                }
                            }
                            break;
                        case "dropdown":
                            // Dropdowns are not expanded. The page gets the maximum and the
                            // increment and builds its own choices.
                            jsonData.Add("max_value", field["MAX_ISSUE_AMT_WEB"]);
                            jsonData.Add("increment", field["VALUE_OF_BEN_UNIT"]);
                            resultsJSON.Add(jsonData);
                            break;
                        default:
                            resultsJSON.Add(jsonData);
                            break;
                    }
                }
                return resultsJSON;
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.BuildJSONForDependentFields()", ex);
                throw ex;
            }
        }


        /// <summary>
        /// Prices one underwriting-class benefit choice posted from the page, shows the
        /// mode-adjusted amount and records it on the policy. Returns an empty string on success,
        /// on every early exit and on any exception; only the -9999 result returns text.
        /// </summary>
        public static string CalculateUWCLSAmount(string data, object hybridWebView, PortalOutputPolicy policyXML, List<PortalOutputPoliciesPolicy> portalPolicies,
            DRABEVODatabase dbData, Dictionary<string,List<PortalOutputPolicyBenefitInfoBenefit>> childBenefits, List<JObject> benefitsList,
            IPageCallback pageCallback, Dictionary<string, List<PCOMP_GWCMPAUX>> benefitsListByProduct, AuthResponse agentInfo, List<products> selectedProducts)
        {
            var errorMssg = String.Empty;
            try
            {
                var nameSuffix = String.Empty; // this is for medsup spouse - if benefit can be determined to be for
                // a spouse, it needs to report that to the page via nameSuffix so the corresponding elements can be found
                var dependentfields = String.Empty;

                JObject jsonData = JObject.Parse(data);
                string value = string.Empty;

                if (((string)jsonData["value"]) == null)
                {
                    return errorMssg;
                }
                value = ((string)jsonData["value"]);

                // An id containing "_spouse" switches the field lookups and the gender to the
                // spouse.
                if (((string)jsonData["id"]).Contains("_spouse"))
                    nameSuffix = "_spouse";

                var formattedString = (jsonData["catName"]).ToString().Replace(" ", "-");
                // The zip key is "fld" + catName with spaces turned into hyphens + suffix, so "Med
                // Supp" gives "fldMed-Supp" or "fldMed-Supp_spouse". An empty value is mapped to
                // "0", so both an empty and a missing zip stop below without a message.
                var zipCode = (string)jsonData["fld" + formattedString + nameSuffix] == "" ? "0" : (string)jsonData["fld" + formattedString + nameSuffix];
                if (zipCode == "0")
                {
                    return errorMssg;
                }
                if (zipCode == null)
                {
                    return errorMssg;
                }
                var state = policyXML.PolicyControl.IssueState;
                // The area check uses the primary's MedSupAge rounded half away from zero plus one
                // (64.5 becomes 65, then 66) and the primary's gender, even for a spouse benefit.
                if (!dbData.IsValidAreaID((string)jsonData["product_code"], state, (int)Math.Round(policyXML.NameInfo[0].MedSupAge, 0, MidpointRounding.AwayFromZero)+1, policyXML.NameInfo[0].Gender, zipCode, "PKRTS_PKRTSRAT_MS"))
                {
                    return errorMssg;
                }

                AddBenefitToSelectedProducts(data, policyXML, portalPolicies, dbData, selectedProducts);

                // The first character of ModePremium selects the payment mode, both for the
                // benefits and for the factor below.
                string strMode = policyXML.PolicyControl.ModePremium.Substring(0, 1);
                benefitsList = dbData.GetBenefits((string)jsonData["product_code"], state, 0, strMode, policyXML, childBenefits, "");
                var state_gender = nameSuffix == "" ? policyXML.NameInfo[0].Gender : policyXML.NameInfo[1].Gender;

                decimal UnmodAnnPrem = 0;
                decimal modifiedPremAmt = 0;

                int HeightFt = 0;
                int HeightIn = 0;
                int Weight = 0;

                var Smoking = string.Empty;
                var FinalUWClass = string.Empty;
                var NoTobacoDiscount = string.Empty;
                // The ref and out arguments are filled by the database calculation. They feed the
                // error branch and SetAdditionalUWCLFields below.
                decimal UWCLSAmt = dbData.CalculateUWCLSAmount((string)jsonData["id"], value, "A", policyXML.PolicyControl.IssueState, (string)jsonData["product_code"], policyXML,
                                data, state_gender, benefitsList, ref UnmodAnnPrem, ref modifiedPremAmt, ref HeightFt, ref HeightIn,
                                ref Weight, ref FinalUWClass, ref Smoking, ref NoTobacoDiscount, zipCode, out dependentfields);
                // -9999 marks a failure. dependentfields then carries the message, and a height
                // and weight text is used when it is blank.
                if (UWCLSAmt == new decimal(-9999.0))
                {
                    if (string.IsNullOrWhiteSpace(dependentfields))
                        dependentfields = "Height and weight are not within qualified range.";
                    errorMssg = dependentfields;
                    return errorMssg;
                }
                // Example: a UWCLSAmt of 120 with a factor of 0.0875 gives 10.5 on the page. Both
                // UWCLSAmt and modeFactor are passed on to AddBenefitToPolicyXML.
                Decimal modeFactor = UWCLSAmt * dbData.GetFactor(policyXML.PolicyControl.ModePremium.Substring(0, 1), (string)jsonData["product_code"], policyXML.PolicyControl.IssueState);

                if (hybridWebView != null)
                {
                    // The label gets the spouse suffix only for ids containing "KD_". The same
                    // label goes to AddBenefitToPolicyXML, so the page and the policy use the same
                    // label.
                    pageCallback.addJSScript(hybridWebView, string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                           (string)jsonData["amtlbl"] + (((string)jsonData["id"]).Contains("KD_") ? nameSuffix : ""),
                           modeFactor.ToString(), (string)jsonData["catName"], (string)jsonData["contId"]));
                }
                else
                {
                    // Without a web view, the script is kept in ExecuteJS instead of being run.
                    ExecuteJS = string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');",
                        (string)jsonData["amtlbl"] + (((string)jsonData["id"]).Contains("KD_") ? nameSuffix : ""),
                        modeFactor.ToString(), (string)jsonData["catName"], (string)jsonData["contId"]);
                }
                var policy = PolicyXMLHelper.GetPolicyByProduct((string)jsonData["product_code"],policyXML);
                long itemID = 0;
                // A value that is not numeric leaves itemID at 0.
                long.TryParse((string)jsonData["value"], out itemID);
                if (((string)jsonData["id"]).Contains("_spouse"))
                {
                    // The guarantee-issue value is read from "fldGuaranteeIssue" + product code,
                    // with "_spouse" added for a spouse benefit, and is set only when the key
                    // exists.
                    if (jsonData["fldGuaranteeIssue" + (string)jsonData["product_code"] + "_spouse"] != null)
                        policy.GuaranteeIssueSP = (string)jsonData["fldGuaranteeIssue" + (string)jsonData["product_code"] + "_spouse"];
                }
                else
                {
                    if (jsonData["fldGuaranteeIssue" + (string)jsonData["product_code"]] != null)
                        policy.GuaranteeIssue = (string)jsonData["fldGuaranteeIssue" + (string)jsonData["product_code"]];
                }
                                
                AddBenefitToPolicyXML(policy, UWCLSAmt, modeFactor, jsonData,
                    (string)jsonData["amtlbl"] + (((string)jsonData["id"]).Contains("KD_") ? nameSuffix : ""), itemID, policyXML, dbData, childBenefits, benefitsList, agentInfo);
                SetAdditionalUWCLFields(jsonData, HeightFt, HeightIn, Weight, Smoking, FinalUWClass, NoTobacoDiscount, policy, policyXML);

                var product_code = (string)jsonData["product_code"];
                var nID = (string)jsonData["id"];
                // The by-product dictionary is built with the primary's AppAge.
                AddToBenefitsByProductDictionary(product_code, policyXML.PolicyControl.IssueState, policyXML.NameInfo[0].AppAge, dbData, benefitsListByProduct);
                AddCombinedBenefitsToPortaloutput(product_code, nID, policyXML.PolicyControl.IssueState, jsonData, policyXML, dbData, agentInfo, childBenefits);                
                var Address_JSON = new JObject();

                Address_JSON.Add("ZipCode", zipCode);
                // The zip is written to the "IN" address, also when the benefit is the spouse's.
                PolicyXMLHelper.AddToPolicyXMLByMappedObject_AddressInfoAddress(Address_JSON, "IN", "", policyXML);
            }
            catch (Exception ex)
            {
                // The exception is only logged. errorMssg is still empty at this point.
                DRABEVOApp.LogMessage("ProductsPage.CalculateUWCLSAmount()", ex);
            }
            return errorMssg;
        }

        /// <summary>
        /// Copies the underwriting results onto the product's policy entry and onto the matching
        /// name record. "_spouse" in the id selects the spouse, otherwise the primary.
        /// </summary>
        public static void SetAdditionalUWCLFields(JObject jObject, int heightft_val, int heightin_val, int weight_val,
            string smoker, string UWClass_val, string discount,
            PortalOutputPoliciesPolicy policy, PortalOutputPolicy policyXML)
        {
            try
            {
                List<PortalOutputPolicyNameInfoName> nameInfo;
                var spouse = "";
                var product_code = jObject["product_code"] != null ? (string)jObject["product_code"] : "";
                if (((string)jObject["id"]).Contains("_spouse"))
                {
                    spouse = "_spouse";
                    nameInfo = policyXML.NameInfo.ToList().Where(o => o.NameType == "SP").ToList();
                    
                    policy.UwClassSpouse = UWClass_val;
                    policy.SmokerSpouse = smoker;
                    policy.EighteenPlusSpouse = discount;
                    // A missing guarantee-issue key sets null here, while the name's GI flag below
                    // changes only when the key exists.
                    policy.GuaranteeIssueSP = (string)jObject["fldGuaranteeIssue" + product_code + spouse];
                }
                else
                {
                    nameInfo = policyXML.NameInfo.ToList().Where(o => o.NameType == "IN").ToList();
                   
                    policy.UWClass = UWClass_val;
                    policy.Smoker = smoker;
                    policy.EighteenPlus = discount;
                    policy.GuaranteeIssue = (string)jObject["fldGuaranteeIssue" + product_code + spouse];
                }
                // Name details are written only when exactly one name has the chosen type. Zero or
                // several matches leave the names untouched.
                if (nameInfo.Count == 1)
                {
                    nameInfo.First().HeightFeet = heightft_val.ToString();
                    nameInfo.First().HeightInches = heightin_val.ToString();
                    nameInfo.First().Weight = weight_val.ToString();
                    if (jObject["fldGuaranteeIssue" + product_code + spouse] != null)
                    {
                        // "G" sets "True". Any other present value, including an empty one, sets
                        // "False".
                        nameInfo.First().GIFlagSet = (string)jObject["fldGuaranteeIssue" + product_code + spouse] == "G" ? "True" : "False";
                    }
                }

            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.SetAdditionalUWCLFields()", ex);
            }
        }

        /// <summary>
        /// Sets the policy's Spouse and Dependents flags from the product's checkbox fields. "on"
        /// is what browsers send for a checked checkbox with no value attribute. Any other value,
        /// or a missing key, gives "False".
        /// </summary>
        public static void SetCheckBoxFlags(JObject jObject, PortalOutputPoliciesPolicy policy, string product_code)
        {            
            if ((string)jObject["fldSpouse_" + product_code] == "on")
            {
                policy.Spouse = "True";
            }
            else
            {
                policy.Spouse = "False";
            }
            if ((string)jObject["fldDependents_" + product_code] == "on")
            {
                policy.Dependents = "True";
            }
            else
            {
                policy.Dependents = "False";
            }
        }
    }
}
