/*
 * Turns the quote-info form's JSON into a policy object and stores it. QuoteInfoSave first runs
 * IsValidQuoteInfo and stops with the collected messages if the input fails. It then fills the
 * insured ("IN") and spouse ("SP") names through PopulateNameFromQuoteInfo. An existing quote gets
 * its names replaced and is re-saved. A new quote gets a fresh policy that is added to the
 * caller's shared lists, fills the products page template with data, and is stored through
 * SaveQuote. SaveQuote switches between the SQLite calls and the query-based calls on
 * Queries.isSqliteContext. FilterCategoriesForAgent picks the product categories by state, age and
 * how far ahead the effective date is, then drops MACRA-excluded products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MobileAgentPortal
{
    public static class QuoteInfoPageHelper
    {
        #region -- Quoteinfo Name Population --
        /// <summary>
        /// With a positive saved quote id, the existing IN and SP entries of policyXML are edited
        /// in place; First throws if either entry is missing. Otherwise both names are new objects.
        /// Both paths then get the same fields from the form JSON.
        /// </summary>
        public static void PopulateNameFromQuoteInfo(
            JObject jObject,
            out PortalOutputPolicyNameInfoName name,
            out PortalOutputPolicyNameInfoName nameSp,
            long SavedQuoteId,
            PortalOutputPolicy policyXML
            )
        {
            if (SavedQuoteId > 0)
            {
                name = policyXML.NameInfo.Where(o => o.NameType == "IN").First();
                nameSp = policyXML.NameInfo.Where(o => o.NameType == "SP").First();
            }
            else
            {
                name = new PortalOutputPolicyNameInfoName();
                nameSp = new PortalOutputPolicyNameInfoName();
            }
            // The effective date is parsed unconditionally, so a missing or unparseable "effdt"
            // throws here. The insured's birth date, by contrast, is left unchanged when blank.
            name.IssuedDate = DateTime.Parse((string)jObject["effdt"]);

            if (!string.IsNullOrWhiteSpace((string)jObject["birthdate"]))
            {
                name.BirthDate = DateTime.Parse((string)jObject["birthdate"]);
            }
            name.FirstName = (string)jObject["fname"];
            name.MiddleName = (string)jObject["midname"];
            name.LastName = ((string)jObject["lname"]).StripIncompatableQuotes();
            name.Gender = (string)jObject["radio-choice-b"];
            name.NameType = "IN";


            nameSp.IssuedDate = DateTime.Parse((string)jObject["effdt"]);
            nameSp.FirstName = (string)jObject["spfname"];
            nameSp.MiddleName = (string)jObject["spmidname"];
            nameSp.LastName = ((string)jObject["splname"]).StripIncompatableQuotes();
            nameSp.Gender = (string)jObject["spgender-b"];
            // The spouse birth date is set only when a spouse gender was chosen and "spbirthdate"
            // is non-blank. This matches the spouse checks in IsValidQuoteInfo.
            if (nameSp.Gender != null && !string.IsNullOrWhiteSpace((string)jObject["spbirthdate"]))
            {
                nameSp.BirthDate = DateTime.Parse((string)jObject["spbirthdate"]);
            }
            nameSp.NameType = "SP";
        }

        /// <summary>
        /// Always builds a new address from the "address", "city", "zip" and "state" keys and tags
        /// it as the insured's. A missing key leaves that field null.
        /// </summary>
        public static void PopulateAddressFromDLScan(
            JObject jObject,
            out PortalOutputAddressInfoAddress address,
            long SavedQuoteId,
            PortalOutputPolicy policyXML)
        {
            address = new PortalOutputAddressInfoAddress();

            address.Line1 = (string)jObject["address"];
            address.City = (string)jObject["city"];
            address.ZipCode = (string)jObject["zip"];
            address.State = (string)jObject["state"];
            address.NameType = "IN";
        }


        #endregion

        #region -- SaveQuote --
        /// <summary>
        /// Parsing and re-serializing makes sure the stored quote text is valid JSON in compact
        /// form. The id the storage layer returns becomes the quote id that the policy row is
        /// looked up by and linked to.
        /// </summary>
        public static long SaveQuote(
            string data,
            long qId,
            long savedPolicyId,
            DRABEVODatabase dbSavedData,
            List<products> selectedProducts,
            ILoginStoreService loginService,
            PortalOutputPolicy policyXML,
            string agent_code = "",
            string key = ""
            )
        {
            JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(data);
            // This throws InvalidOperationException when the policy has no IN name, so nothing is
            // saved for a policy without an insured.
            PortalOutputPolicyNameInfoName nameInHousehold = policyXML.NameInfo.Where(o => o.NameType == "IN").First();
            data = JsonConvert.SerializeObject(jObject);

            // The SQLite path passes the saved policy id and login service. The other path passes
            // the agent code and key instead.
            if (Queries.isSqliteContext)
            {
                qId = PolicyXMLHelper.SaveQuote(data, qId, savedPolicyId, dbSavedData, selectedProducts, loginService);
            }
            else
            {
                qId = PolicyXMLHelper.SaveQuote(data, qId, agent_code, key, dbSavedData, selectedProducts);
            }

            // Reusing the saved-policy primary key for this quote lets the save write to that row.
            // The whole policy object is stored as JSON in data.
            long policyTablePK = dbSavedData.GetSavePolicyId(qId);
            savedPolicies policyToSave = new savedPolicies();
            policyToSave.id = policyTablePK;
            policyToSave.data = JsonConvert.SerializeObject(policyXML);
            policyToSave.quote_id = qId;
            policyToSave.agentcode = agent_code;

            // SQLite saves with the app's login key. The query path uses the caller's key and
            // marks the policy "Incomplete".
            if (Queries.isSqliteContext)
            {
                dbSavedData.SavePolicies(policyToSave, DRABEVOApp.LoginKey);
            }
            else
            {
                dbSavedData.SavePolicies_Query(policyToSave, key, false, "Incomplete");
            }

            return qId;
        }

        #endregion

        /// <summary>
        /// Effective dates more than 93 and at most 184 days ahead use the future-date Med Supp
        /// lookup and return at once, skipping the MACRA filter. For example, 104 days ahead takes
        /// this branch, while 30 days ahead falls to the general lookup. The final argument is true
        /// when the date falls in the birth month before the birthday. That branch compares against
        /// PolicyControl.IssuedDate, while the other compares against effdt. Both need a birth date
        /// on NameInfo[0], because .Value throws on null.
        /// </summary>
        public static void FilterCategoriesForAgent(ref ProductsByAgentState[] cat, DateTime effdt, PortalOutputPolicy polxml, DRABEVODatabase dbdata)
        {
            if (effdt - DateTime.Now.Date > TimeSpan.FromDays(93) && effdt - DateTime.Now.Date <= TimeSpan.FromDays(184))
            {
                cat = dbdata.GetMedSupProductsByStateAgeFutureEffDate(polxml.PolicyControl.IssueState, polxml.NameInfo[0].IssueAge, polxml.NameInfo[0].AppAge, polxml.PolicyControl.IssuedDate.Month == polxml.NameInfo[0].BirthDate.Value.Month && polxml.PolicyControl.IssuedDate.Day < polxml.NameInfo[0].BirthDate.Value.Day).ToArray();
                return;
            }
            else
            {
                cat = dbdata.GetProductsByStateAge(polxml.PolicyControl.IssueState, polxml.NameInfo[0].IssueAge, polxml.NameInfo[0].AppAge, effdt.Month == polxml.NameInfo[0].BirthDate.Value.Month && effdt.Day < polxml.NameInfo[0].BirthDate.Value.Day).ToArray();
            }

            #region -- 07/20/2020 - Filter cat for MACRA --
            // MACRA constants: EX_PROD is a '|' separated list of product code fragments, and
            // MACRA_DATE is a date; names match case-insensitively. When MACRA_DATE is absent,
            // Convert.ToDateTime(null) gives DateTime.MinValue, so any non-null birth date
            // qualifies. A null birth date compares false and keeps every product.
            IEnumerable<config_constants> macraData = dbdata.GetConfigConstants("MACRA");
            if (macraData != null)
            {
                List<ProductsByAgentState> lstProdByAgent = cat.ToList();
                var exProdData = macraData.Where(a => a.const_name.ToUpper() == "EX_PROD").FirstOrDefault()?.const_value.Split('|').ToList();
                if (exProdData != null)
                {
                    var macradate = Convert.ToDateTime(macraData.Where(a => a.const_name.ToUpper() == "MACRA_DATE").FirstOrDefault()?.const_value);

                    if (polxml.NameInfo[0].BirthDate >= macradate)
                    {
                        // For each fragment, only the first product whose code contains it is
                        // removed. With EX_PROD "AB|CD", the first code containing "AB" and the
                        // first containing "CD" are dropped.
                        foreach (var prd in exProdData)
                        {
                            var indexForPr = lstProdByAgent.FindIndex(a => a.product_code.Contains(prd));
                            if (indexForPr > -1)
                            {
                                lstProdByAgent.RemoveAt(indexForPr);
                            }
                            cat = lstProdByAgent.ToArray();
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Whole years between the dates, less one if the birthday has not yet come by iss. For dob
        /// 1950-06-15 and iss 2020-03-01, 70 becomes 69 because 1950-03-01 is before the birthday.
        /// </summary>
        private static int CalculateAge(DateTime dob, DateTime iss)
        {
            int age = iss.Year - dob.Year;
            if (dob > iss.AddYears(-age))
                age--;
            return age;
        }

        /// <summary>
        /// Messages are appended to msg, one per line, and the method returns false if any check
        /// failed. The "effdt", "birthdate", "spfname", "splname" and "spbirthdate" keys must be
        /// present: for a missing key ToString is called on null and throws instead of adding a
        /// message.
        /// </summary>
        public static bool IsValidQuoteInfo(string data, ref string msg, List<products> selectedProducts, bool isBRIVOLIO, string policysource)
        {
            bool isValid = true, isHomeOffice = true;

            #region -- local variable declaration --
            JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(data);
            #endregion

            #region -- Issue Date Required --
            if (jObject["effdt"].ToString().Trim() == "")
            {
                msg += "Issue Date cannot be blank" + Environment.NewLine;
                isValid = false;
            }
            #endregion

            #region -- Applicant birthdate Required --
            if (jObject["birthdate"].ToString().Trim() == "")
            {
                msg += "Applicant birthdate cannot be blank" + Environment.NewLine;
                isValid = false;
            }
            #endregion

            #region -- Agent Code --
            // Home-office rules apply only when the "homeoffice" value is exactly "homeoffice"
            // after trimming. In that case "agtcode" and "recvdate" must also be present.
            if (jObject["homeoffice"] != null && jObject["homeoffice"].ToString().Trim() == "homeoffice" && jObject["agtcode"].ToString().Trim() == "")
            {
                msg += "Agent code cannot be blank for Home Office" + Environment.NewLine;
                isValid = false;
            }
            #endregion

            #region -- Recvdate --
            if (jObject["homeoffice"] != null && jObject["homeoffice"].ToString().Trim() == "homeoffice" && jObject["recvdate"].ToString().Trim() == "")
            {
                msg += "Received date is required for Home Office" + Environment.NewLine;
                isValid = false;
            }
            #endregion

            // This returns before any date conversion, so the later Convert.ToDateTime calls never
            // see the blank dates reported above.
            if (isValid == false)
            {
                return isValid;
            }

            #region -- local variable declaration for dropdown --
            string st = (string)jObject["stdropdown"];
            DateTime effdt = Convert.ToDateTime(jObject["effdt"].ToString());

            DateTime birthDt = Convert.ToDateTime(jObject["birthdate"].ToString()); ;
            string gender = (string)jObject["radio-choice-b"];
            // With no received date, today is used, which always passes the "not in the future"
            // check.
            DateTime recvdt = DateTime.Now.Date;
            if (jObject["recvdate"] != null && jObject["recvdate"].ToString() != "")
            {
                recvdt = Convert.ToDateTime(jObject["recvdate"].ToString());
            }
            #endregion

            #region -- Gender --
            if (gender == null)
            {
                msg += "Select Gender" + Environment.NewLine;
                isValid = false;
            }
            #endregion

            #region -- State --
            if (st == "none")
            {
                msg += "Select State" + Environment.NewLine;
                isValid = false;
            }
            #endregion

            #region -- Home Office validations --
            // For a non-home-office entry, the effective date cannot be before today. A
            // home-office entry instead checks that the received date is not in the future. When
            // the "homeoffice" key is absent, neither check runs.
            if (jObject["homeoffice"] != null && jObject["homeoffice"].ToString().Trim() != "homeoffice")
            {
                if (effdt < DateTime.Now.Date)
                {
                    msg += "Effective date cannot be earlier than today" + Environment.NewLine;
                    isValid = false;
                }
            }
            #endregion

            #region --Effective Date validation for Home Office--
            if (jObject["homeoffice"] != null && jObject["homeoffice"].ToString().Trim() == "homeoffice")
            {
                if (recvdt > DateTime.Now.Date)
                {
                    msg += "Received date cannot be in the future" + Environment.NewLine;
                    isValid = false;
                }
            }
            #endregion

            // ts.Days counts whole days from today. An effective date 185 days out gives 185 and
            // fails the 184-day limit; with isBRIVOLIO, 93 days fails the 92-day limit.
            TimeSpan ts = (effdt - DateTime.Now.Date);

            // Both branches below apply the same limits, so the outcome is the same whatever
            // policysource holds.
            if (policysource != "web")
            {
                isHomeOffice = false;
            }
            if (isHomeOffice == false)
            {
                if (!isBRIVOLIO)
                {
                    if (ts.Days > 184)
                    {
                        msg += "Effective date cannot be more than 6 months from today" + Environment.NewLine;
                        isValid = false;
                    }
                }
                else
                {
                    if (ts.Days > 92)
                    {
                        msg += "Effective date cannot be more than 90 days from today" + Environment.NewLine;
                        isValid = false;
                    }
                }
            }
            else
            {
                if (!isBRIVOLIO)
                {
                    if (ts.Days > 184)
                    {
                        msg += "Effective date cannot be more than 6 months from today" + Environment.NewLine;
                        isValid = false;
                    }
                }
                else
                {
                    if (ts.Days > 92)
                    {
                        msg += "Effective date cannot be more than 90 days from today" + Environment.NewLine;
                        isValid = false;
                    }
                }
            }
            if (birthDt > DateTime.Now.Date)
            {
                msg += "Birth date cannot be in the future" + Environment.NewLine;
                isValid = false;
            }

            // Any spouse first name, last name or gender makes the spouse section apply. Then both
            // birth date and gender are required, and an unparseable birth date is reported by the
            // catch instead of throwing.
            if (jObject["spfname"].ToString().Trim() != "" || jObject["splname"].ToString().Trim() != "" || (string)jObject["spgender-b"] != null)
            {
                if (jObject["spbirthdate"].ToString().Trim() == "" || (string)jObject["spgender-b"] == null)
                {
                    msg += "Spouse birth date and gender is required." + Environment.NewLine;
                    isValid = false;
                }
                else
                {
                    try
                    {
                        if (Convert.ToString(jObject["spbirthdate"]) != "")
                        {
                            birthDt = Convert.ToDateTime(jObject["spbirthdate"].ToString());
                            if (birthDt > DateTime.Now.Date)
                            {
                                msg += "Spouse birth date cannot be in the future" + Environment.NewLine;
                                isValid = false;
                            }
                        }
                    }
                    catch
                    {
                        msg += "Spouse birth date is not a valid date" + Environment.NewLine;
                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns the validation messages, or an empty string on success; nothing is changed or
        /// stored when validation fails. On success it updates the caller's birthdate, SavedQuoteId
        /// and policyXML through ref.
        /// </summary>
        public static string QuoteInfoSave(
            string data,
            ref DateTime birthdate,
            string agent_code,
            string policySource,
            ref long SavedQuoteId,
            ref PortalOutputPolicy policyXML,
            string policyXMLObject,
            List<PortalOutputPolicy> policyXMLList,
            List<products> selectedProducts,
            DRABEVODatabase dbSavedData,
            DRABEVODatabase dbData,
            List<PortalOutputPoliciesPolicy> portalPolicies,
            ILoginStoreService loginService,
            string key = "",
            bool isBRIVOLIO = false
            )
        {
            string msg = "";
            JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(data);

            if (!IsValidQuoteInfo(data, ref msg, selectedProducts, isBRIVOLIO, policySource))
            {
                return msg;
            }

            string state = (string)jObject["stdropdown"];
            birthdate = Convert.ToDateTime(jObject["birthdate"].ToString());

            PortalOutputPolicy newPolicy = new PortalOutputPolicy();
            newPolicy.PolicySource = policySource;
            PortalOutputPolicyPolicyControl policyControl = new PortalOutputPolicyPolicyControl()
            {
                IssuedDate = (DateTime)jObject["effdt"],
                IssueState = state
            };

            // A quote "ID" in the JSON overrides SavedQuoteId and decides below whether an
            // existing quote is updated. The (int) cast limits it to int range.
            if (jObject["ID"] != null)
            {
                SavedQuoteId = (int)jObject["ID"];
            }

            PortalOutputPolicyNameInfoName name, nameSp;
            PopulateNameFromQuoteInfo(jObject, out name, out nameSp, SavedQuoteId, policyXML);

            // The old IN and SP entries are removed and the new ones inserted at positions 0 and
            // 1, with any other names kept after them. Code elsewhere reads NameInfo[0] as the
            // insured and NameInfo[1] as the spouse.
            if (SavedQuoteId > 0)
            {
                List<PortalOutputPolicyNameInfoName> names = policyXML.NameInfo.ToList();
                names.Remove(policyXML.NameInfo.Where(o => o.NameType == "IN").First());
                names.Remove(policyXML.NameInfo.Where(o => o.NameType == "SP").First());
                names.Insert(0, name);
                names.Insert(1, nameSp);
                policyXML.NameInfo = names.ToArray();
                policyXML.PolicyControl.IssuedDate = (DateTime)jObject["effdt"];
                policyXML.PolicyControl.IssueState = state;

                // The existing-quote path always saves through SavePolicies_Query with status
                // "Incomplete", whether or not the SQLite context is active.
                savedPolicies policyToSave = new savedPolicies();
                policyToSave.quote_id = SavedQuoteId;
                PolicyXMLHelper.UpdateSavedQuote(policyToSave, dbSavedData, policyXML, selectedProducts, loginService, key);

                long policyTablePK = dbSavedData.GetSavePolicyId(SavedQuoteId);
                policyToSave.id = policyTablePK;
                policyToSave.data = JsonConvert.SerializeObject(policyXML);
                policyToSave.quote_id = SavedQuoteId;
                dbSavedData.SavePolicies_Query(policyToSave, key, false, "Incomplete");
            }
            else
            {
                // A new policy has exactly the insured and spouse names. The shared lists are
                // reset before it is added, and policyXML is replaced so the caller works with it
                // from then on.
                newPolicy.NameInfo = new PortalOutputPolicyNameInfoName[] { name, nameSp };
                newPolicy.PolicyControl = policyControl;
                PolicyXMLHelper.ResetGlobalVars(policyXMLList, selectedProducts, portalPolicies);
                policyXMLList.Add(newPolicy);
                policyXML = newPolicy;

                data = JsonConvert.SerializeObject(Newtonsoft.Json.Linq.JObject.Parse(data));
                // Categories here come from the general state/age lookup with the birthday flag
                // fixed at false, unlike FilterCategoriesForAgent.
                string categoryData = JsonConvert.SerializeObject(dbData.GetProductsByStateAge(state, name.IssueAge, name.AppAge, false).ToArray(), Formatting.None);

                // Placeholders in the products template are replaced by JSON text or serialized
                // chart data.
                string html = new Config().GetHtml("products");
                html = ProductsPageHelper.PopulateNameInfo(name.FirstName + " " + name.LastName, (int)Math.Floor(name.IssueAge), nameSp.FirstName + " " + nameSp.LastName, (int)Math.Floor(nameSp.IssueAge), policyXML.PolicyControl.IssueState, html, policyXML);
                html = html.Replace("GetCategoryData()", categoryData);
                html = html.Replace("GetQuoteInfoData()", data);
                html = html.Replace("GetAge()", Math.Floor(name.AppAge).ToString());

                benefit_add_values[] benefitAddValues = dbData.GetBenefitAddValues().ToArray();
                html = html.Replace("GetBenefitAddValues()", JsonConvert.SerializeObject(benefitAddValues, Formatting.None));
                html = html.Replace("/*Replace build chart here*/", dbData.GetSerializedBuildChart());
                html = html.Replace("/*Replace Med Supp Build Chart here*/", dbData.GetSerializedMedSuppBuildChart());

                DateTime spouseBirthDate;
                // "GetSpouseAge()" is replaced only when a spouse gender is set and the spouse
                // birth date parses. Otherwise the placeholder stays in the HTML.
                if (nameSp.Gender != null && DateTime.TryParse((string)jObject["spbirthdate"], out spouseBirthDate))
                {
                    html = html.Replace("GetSpouseAge()", Math.Floor(nameSp.AppAge).ToString());
                }

                // In this branch SavedQuoteId is zero or less. SaveQuote returns the new quote id,
                // which is passed back through the ref parameter.
                long savedPolicyId = dbSavedData.GetSavePolicyId(SavedQuoteId);
                SavedQuoteId = SaveQuote(data, SavedQuoteId, savedPolicyId, dbSavedData, selectedProducts, loginService, policyXML, agent_code, key);
            }

            return msg;
        }
    }
}
