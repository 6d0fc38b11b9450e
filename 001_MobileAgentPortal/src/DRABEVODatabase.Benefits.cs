/*
 * Builds the ordered list of JSON question and benefit entries for one product, one state and one
 * insured of a policy, where insuredOrSpouse is an index into policy.NameInfo. GetBenefits reads
 * component rows as of the policy's issue date, then thins and expands them; ExpandCopyForSelects
 * turns "Copy for" rows into per-person select rows. It then turns key definitions and priced
 * riders into JObjects and places dependent key-definition entries in front of their riders.
 * Category quote questions are put in front or positioned by display condition, the list is copied
 * for extra individuals, numbered with benListCounter and trimmed by product, agent code and state
 * rules. GetAllParentsForProductAndKDKey and CheckForMultipleIndividuals each run a single query
 * for GetBenefits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace MobileAgentPortal
{
    public partial class DRABEVODatabase
    {
        /// <summary>
        /// Returns null when the product has no rate table; otherwise it returns a newly built
        /// list. insuredOrSpouse must be a valid index into policy.NameInfo.
        /// </summary>
        public List<JObject> GetBenefits(string product, string state, int insuredOrSpouse, string paymentMode, PortalOutputPolicy policy, Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childbenefits = null, string agtcode = "")
        {
            List<JObject> benefits = null;
            List<JObject> jsonACC = null;
            // MSG and MSC products price on MedSupAge and all others on IssueAge; the same product
            // test decides the rounding applied to the query parameter below.
            decimal age = product.StartsWith("MSG") || product.StartsWith("MSC") ? policy.NameInfo[insuredOrSpouse].MedSupAge : policy.NameInfo[insuredOrSpouse].IssueAge;
            string table = GetRateTable(product);
            if (table == string.Empty)
            {
                return null;
            }
            int timestampInt = (DateTime.Now.Year * 10000) + (DateTime.Now.Month * 100) + (DateTime.Now.Day);
            // The value used from here on is the policy's issue date packed as year*10000 +
            // month*100 + day, an eight-digit integer whose numeric order matches date order;
            // every dated query in this method receives it.
            timestampInt = (policy.PolicyControl.IssuedDate.Year * 10000) + (policy.PolicyControl.IssuedDate.Month * 100) + (policy.PolicyControl.IssuedDate.Day);
            // Medicare supplement products (MSG/MSC) round the age half away from zero, so 64.5
            // becomes 65; all other products floor it, so 64.9 becomes 64. Indexing db[0] below
            // is done only when the query returned at least one row.
            List<PCOMP_GWCMPAUX> db = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_sql(), new object[] { product, state, product, product, state, timestampInt, product, state, timestampInt, state,
                (product.StartsWith("MSG") || product.StartsWith("MSC")) ? Math.Round(age, 0, MidpointRounding.AwayFromZero) : Math.Floor(age), timestampInt }).ToList();

            List<PCOMP_GWCMPAUX> dups = new List<PCOMP_GWCMPAUX>();
            // Keeps only the first row of each run of adjacent rows that share a COMPONENT_NUMBER,
            // so the query's row order matters: component numbers 5,5,7,5 yield one duplicate (the
            // second row), and the last 5 survives because it is not next to another 5. Duplicates
            // are collected first and removed after the scan so the indexes stay valid while it
            // runs.
            int curcomp = db.Count > 0 ? db[0].COMPONENT_NUMBER : 0;
            for (int i = 1; i < db.Count(); i++)
            {
                if (db[i].COMPONENT_NUMBER == curcomp)
                {
                    dups.Add(db[i]);
                }
                else
                {
                    curcomp = db[i].COMPONENT_NUMBER;
                }
            }
            foreach (var dup in dups)
            {
                PCOMP_GWCMPAUX remDup = dup;
                db.Remove(remDup);
            }


            if (product.StartsWith("MSG") || product.StartsWith("MSC"))
            {
                // For MSG/MSC products, each coverage in the pipe-separated EX_PROD constant is
                // dropped when the insured was born on or after MACRA_DATE. Find returns null for
                // an absent coverage and Remove(null) then removes nothing; at most one row per
                // listed coverage is removed.
                var macraConfigConstants = GetConfigConstants("MACRA");
                string macraDate = macraConfigConstants.Where(a => a.const_name.ToUpper() == "MACRA_DATE").FirstOrDefault()?.const_value;
                var exProduct = macraConfigConstants.Where(a => a.const_name.ToUpper() == "EX_PROD")?.FirstOrDefault();
                foreach (var prod in exProduct?.const_value.Split('|')?.ToList())
                {
                    if (policy.NameInfo[insuredOrSpouse].BirthDate >= Convert.ToDateTime(macraDate))
                    {
                        db.Remove(db.Find(x => x.COVERAGE_ID == prod.ToString()));
                    }
                }
            }

            // Runs before the key-definition loop so that the per-person copies it creates, with
            // their suffixed coverage ids, are the rows that receive key definitions and prices.
            db = ExpandCopyForSelects(insuredOrSpouse, db, product);

            // The first row flagged KDEF, KDEF_DISPLAY and AREA_ID is split in two. A clone made
            // by a JSON round trip before any change keeps the old PRODUCT_ID and COVERAGE_ID but
            // becomes a "label" with AREA_ID "N". The row itself gets both ids set to its
            // DISPLAY_NAME without colons. Both still carry the KDEF flags, so both reach the loop
            // below.
            PCOMP_GWCMPAUX benefitAccCheck = db.Where(b => b.KDEF == "Y" && b.KDEF_DISPLAY == "Y" && b.AREA_ID == "Y").FirstOrDefault();
            if (benefitAccCheck != null)
            {
                string benefitAccCheckData = JsonConvert.SerializeObject(benefitAccCheck);
                PCOMP_GWCMPAUX benefitAccCheckNew = new PCOMP_GWCMPAUX();
                JsonConvert.PopulateObject(benefitAccCheckData, benefitAccCheckNew);
                benefitAccCheck.PRODUCT_ID = benefitAccCheck.DISPLAY_NAME.Replace(":", "");
                benefitAccCheck.COVERAGE_ID = benefitAccCheck.DISPLAY_NAME.Replace(":", "");
                benefitAccCheckNew.AREA_ID = "N";
                benefitAccCheckNew.CONTROL_TYPE = "label";
                db.Add(benefitAccCheckNew);
            }

            benefits = new List<JObject>();
            var objDepCon = new List<JObject>();
            var objPrimaryRiders = new List<JObject>();
            // Each displayable key-definition row yields one JObject per key definition; these
            // collect in objDepCon and are merged next to their riders later.
            foreach (PCOMP_GWCMPAUX benefit in db.Where(b => b.KDEF == "Y" && b.KDEF_DISPLAY == "Y"))
            {
                List<JObject> jsonKD = new List<JObject>();
                string multipleFlag = benefit.KDEF_MULTIPLE;
                // Key definitions are first looked up with every space removed from the coverage
                // id; only if that returns an empty list is the merely trimmed id tried.
                List<KeyDefinitions> kdDefs = GetKeyDefs(state, benefit.COVERAGE_ID.Replace(" ", "").Trim());
                if (kdDefs?.Count == 0)
                {
                    kdDefs = GetKeyDefs(state, benefit.COVERAGE_ID.Trim());
                }
                if (kdDefs?.Count > 0)
                {
                    string magicAgentCode = "011VM2";
                    // For PA and agent codes starting with magicAgentCode, definitions with
                    // KD_VALUE "01" have "PARENT:1000" rewritten to "PARENT:500" inside
                    // ADD_BEN_VALUE. This changes the KeyDefinitions objects that GetKeyDefs
                    // returned.
                    if (state == "PA" && agtcode.ToUpper().StartsWith(magicAgentCode))
                    {
                        foreach (var kd in kdDefs)
                        {
                            if (kd.KD_VALUE == "01")
                            {
                                kd.ADD_BEN_VALUE = kd.ADD_BEN_VALUE.Replace("PARENT:1000", "PARENT:500");
                            }
                        }
                    }
                }
                string cov_id = SelectCovID(state, benefit.COVERAGE_ID.Trim());

                foreach (KeyDefinitions kdDef in kdDefs)
                {
                    string add_ben_value = kdDef.ADD_BEN_VALUE?.Trim();
                    // A value of the form "prefix/ID:amt;ID:amt" is cut down to the first listed
                    // rider present in db; e.g. with only Y in db, "A/X:1;Y:2" becomes "A/Y:2". If
                    // no listed rider is present, the value is left whole.
                    if (add_ben_value != null && add_ben_value.Contains(";") && add_ben_value.Contains("/"))
                    {
                        string[] parts = add_ben_value.Split('/');
                        string temp_add_ben_value = string.Empty;
                        string[] items = parts[1].Split(';');
                        foreach (string item in items)
                        {
                            string dependentRiderId = item.Split(':')[0]?.Trim();
                            //Only consider add_ben_value that falls in the sub riders matched with Parent Rider Condition, Covered Condition or Rider combined condition
                            //example: To match MACHGEM3 in [ADD_BEN_VALUE=6 MONTHS/MACHGEM3:250;NHPLUS3:100]
                            if (db.Any(b => b.COVERAGE_ID == dependentRiderId))
                            {
                                temp_add_ben_value = item.Trim();
                                add_ben_value = parts[0] + "/" + temp_add_ben_value;
                                break;
                            }
                        }
                    }

                    var newObj = new JObject();
                    // With KDEF_MULTIPLE "Y", each definition gets its own id
                    // "KD_<cov_id>_<KD_KEY>" with spaces turned into '-', plus parent_keys.
                    // Otherwise all definitions of the coverage share the id "KD_<cov_id>".
                    // BRIVOLIO products keep KD_KEY untrimmed and are marked mandatory.
                    if (multipleFlag.ToUpper() == "Y")
                    {
                        if (ProductIsBRIVOLIO(product))
                        {
                            newObj.Add("id", "KD_" + cov_id.Replace(' ', '-') + "_" + kdDef.KD_KEY.Replace(' ', '-'));
                            newObj.Add("mandatory_flag", "Y");
                        }
                        else
                        {
                            newObj.Add("id", "KD_" + cov_id.Replace(' ', '-') + "_" + kdDef.KD_KEY.Trim().Replace(' ', '-'));
                        }
                        string full = "";
                        full = GetAllParentsForProductAndKDKey(product, kdDef.KD_KEY, state, age, timestampInt);

                        newObj.Add("parent_keys", full);
                    }
                    else
                    {
                        newObj.Add("id", "KD_" + cov_id.Replace(' ', '-'));
                    }

                    newObj.Add("kdef_multiple", benefit.KDEF_MULTIPLE);
                    newObj.Add("type", kdDef.CONTROL_TYPE?.Trim());
                    newObj.Add("question_name", kdDef.question_name?.Trim());
                    // A question_name of "Config" is replaced by the kd_display of the first
                    // kd_values row for this IDENT and state, and is kept as is when there is no
                    // row.
                    if (kdDef.question_name?.Trim() == "Config")
                    {
                        List<kd_values> kdValues = _db.Execute<kd_values>(Queries.kdvalues_SQL(), new object[] { kdDef.IDENT, state, kdDef.IDENT, state }).ToList();
                        if (kdValues.Count() > 0)
                        {
                            newObj["question_name"] = kdValues[0].kd_display;
                        }
                    }
                    newObj.Add("display_name", kdDef.DISP_NAME?.Trim());
                    newObj.Add("question_value", kdDef.KD_DEF?.Trim());
                    // amt starts at -1 for every key-definition and quote-question entry built in
                    // this method.
                    newObj.Add("amt", -1);
                    newObj.Add("add_ben_value", add_ben_value);
                    newObj.Add("kd_value", kdDef.KD_VALUE);
                    newObj.Add("display_first", kdDef.DISPLAY_FIRST);
                    newObj.Add("product_code", product);
                    jsonKD.Add(newObj);
                }
                objDepCon.AddRange(jsonKD);
            }
            // Riders are priced with the age floored to a whole number, whatever rounding the
            // component query used, and each rider is stamped with the product code.
            objPrimaryRiders.AddRange(GetValueForBenefitAsJson(db, state, Convert.ToInt32(Math.Floor(age)), table, paymentMode, policy, childbenefits).ToArray());
            foreach (JObject jo in objPrimaryRiders)
            {
                jo.Add("product_code", product);
            }
            // When a "zipcodeus" entry exists, all key-definition entries move into the rider list
            // just before the last such entry, keeping their order. With that entry at index 3
            // they fill 3, 4, ... and it moves after them, but at index 0 the inserts start at 1,
            // after it. objDepCon is then emptied, so the pairing loop below finds no dependencies
            // and keeps this order.
            int insertIndex = objPrimaryRiders.FindLastIndex(p => p["type"].ToString() == "zipcodeus");
            if (insertIndex != -1)
            {
                insertIndex = insertIndex > 0 ? insertIndex - 1 : 0;
                if (objDepCon.ToList().Count() > 0)
                {
                    foreach (var curItem in objDepCon)
                    {
                        objPrimaryRiders.Insert(insertIndex + 1, curItem);
                        insertIndex = insertIndex + 1;
                    }
                    objDepCon.Clear();
                }
            }
            
            // Otherwise each rider is preceded by the key-definition entries whose id contains
            // "KD_" plus the rider's id (spaces as '_'). For riders with KDEF_DISPLAY "Y", entries
            // whose id contains the rider's trimmed COVERAGE_ID also match. An entry that matches
            // several riders is added once for each.
            foreach (var curBenefit in objPrimaryRiders)
            {
                string KDidExisting = "KD_" + ((string)curBenefit["id"]).Replace(' ', '_');

                var dependencyOptions = objDepCon.Where(p => ((string)p["id"]).Contains(KDidExisting) || ((string)p["id"]) == "KD_" + ((string)curBenefit["id"]).Replace(' ', '_') || ((string)curBenefit["KDEF_DISPLAY"] == "Y" && ((string)p["id"]).Contains(((string)curBenefit["COVERAGE_ID"]).Trim())));
                if (dependencyOptions != null)
                {
                    benefits.AddRange(dependencyOptions);
                }

                // The rider goes right after the last entry that already has its id only when that
                // index plus one is below Count - 1. With 5 entries, a match at 2 inserts at 3,
                // while a match at 3, or no match, appends.
                int benefitIndex = benefits.FindLastIndex(n => (string)n["id"] == (string)curBenefit["id"]);

                if (benefitIndex != -1 && benefitIndex + 1 < benefits.Count() - 1)
                {                
                    benefits.Insert(benefitIndex + 1, curBenefit);
                }
                else
                    benefits.Add(curBenefit);
            }

            string sql2 = Queries.GetCategoryQuoteQuestions_SQL();

            // Category quote questions for the product become entries whose type starts with
            // "cqq"; the MT "Open Enrollment" GuaranteeIssue question is skipped.
            var qqs = _db.Execute<DRABEVOModel.CategoryQuoteQuestionsView>(sql2, new object[] { product }).ToList();
            jsonACC = new List<JObject>();

            foreach (var qq in qqs)
            {
                if (!(qq.question_name == "GuaranteeIssue" && state == "MT" && qq.question_text == "Open Enrollment"))
                {
                    var newObj = new JObject();
                    newObj.Add("id", qq.question_name.Replace(" ", ""));
                    newObj.Add("catid", qq.id);

                    newObj.Add("product_code", product);
                    // product_int_id comes from the first products row for the product code; this
                    // query runs once per question.
                    List<products> prods = _db.Execute<products>(Queries.GetProductByProductCode_SQL(), new object[] { product }).ToList();
                    newObj["product_int_id"] = prods.FirstOrDefault().id;

                    newObj.Add("type", "cqq" + qq.control_type);
                    newObj.Add("question_name", qq.display_name);
                    newObj.Add("display_name", qq.question_text);

                    //question text and values are now the same so adding this logic 
                    if (qq.question_name == "GuaranteeIssue")
                    {
                        newObj.Add("question_value", qq.question_value);
                    }
                    else
                    {
                        newObj.Add("question_value", qq.question_min_value);
                    }

                    newObj.Add("max_value", qq.question_max_value);
                    newObj.Add("increment", qq.question_increment);
                    newObj.Add("amt", -1);
                    newObj.Add("validation_type", qq.validation_type);
                    newObj.Add("gender", policy.NameInfo[insuredOrSpouse].Gender);
                    newObj.Add("display_condition", qq.display_condition);

                    // Every id except spouse and dependents gets the product code appended.
                    if (qq.question_name.ToLower() != "spouse" && qq.question_name.ToLower() != "dependents")
                    {
                        newObj["id"] = newObj["id"] + product;
                    }
                    // Entries with a display condition are positioned by PlaceProperPosition with
                    // DISPLAY_FOR_SPOUSE "N". Spouse and dependents go to the end of benefits
                    // unless the product code occurs as a substring of product_code_exclusions.
                    // Headers are inserted at the front of jsonACC, so the last header read comes
                    // first. Everything else is appended to jsonACC.
                    if (qq.display_condition != null && qq.display_condition.Length > 0)
                    {
                        newObj[("DISPLAY_FOR_SPOUSE")] = "N";
                        PlaceProperPosition(benefits, newObj);
                    }
                    else if (qq.question_name.ToLower() == "spouse" || qq.question_name.ToLower() == "dependents")
                    {
                        if (qq.product_code_exclusions == null || qq.product_code_exclusions.Length == 0 || qq.product_code_exclusions.IndexOf(product) < 0)
                        {
                            newObj["display_condition"] = null;
                            benefits.Add(newObj);
                        }
                    }
                    else if (qq.control_type == "header")
                    {
                        jsonACC.Insert(0, newObj);
                    }
                    else
                        jsonACC.Add(newObj);

                    // A MinimumAmountLabel question whose comma-separated exclusions list the
                    // product is also appended to benefits, with display_condition " ". It is the
                    // same JObject that was just placed, so the new display_condition shows in
                    // both places.
                    if (qq.question_name == "MinimumAmountLabel" && !string.IsNullOrEmpty(qq.product_code_exclusions) && qq.product_code_exclusions.Length > 0 && qq.product_code_exclusions.Split(',').Contains(product))
                    {
                        newObj["display_condition"] = " ";
                        benefits.Add(newObj);
                    }
                }

            }
            // The jsonACC entries come before all others, in the order built above.
            benefits.InsertRange(0, jsonACC);

            // total is fixed before copying, so each extra individual copies only the first
            // individual's entries and never earlier copies.
            int total = benefits.Count();

            //add in the 2nd, 3rd, etc. individuals if there are more than one for this product
            int mInd = CheckForMultipleIndividuals(product);
            if (mInd > 1)
            {
                // For each extra individual pos (1 to mInd-1), entries are copied with ids
                // prefixed "pos_", e.g. "Spouse" becomes "1_Spouse". Header display names get the
                // person number pos+1 appended, e.g. "Details" becomes "Details 2".
                for (int pos = 1; pos < mInd; pos++)
                {
                    for (int ben = 0; ben < total; ben++)
                    {
                        JObject newObj = JObject.FromObject(benefits[ben]);
                        string newID = "";
                        if (ben > 0)
                        {
                            if (benefits[ben]["id"] == benefits[ben - 1]["id"])
                            {
                                newObj["id"] = newID;
                            }
                            else
                            {
                                newObj["id"] = pos.ToString() + "_" + benefits[ben]["id"];
                                newID = newObj["id"].ToString();
                            }
                        }
                        else
                        {
                            newObj["id"] = pos.ToString() + "_" + benefits[ben]["id"];
                            newID = newObj["id"].ToString();
                        }
                        if (newObj["type"].ToString().Contains("header"))
                        {
                            newObj["display_name"] = (newObj["display_name"]) + " " + (pos + 1).ToString();
                        }
                        benefits.Add(newObj);
                    }
                }
            }

            //remove any items with duplicate benListCounter values
            int dnum = 0;
            List<JObject> jsonBenListCounter2 = new List<JObject>();
            // Entries without benListCounter get their list position as its value and are kept;
            // entries that already have one are dropped. The counter advances for every entry, so
            // values skip dropped positions: with five entries where the third already has a
            // counter, four entries remain, numbered 0, 1, 3 and 4. An empty list stays empty.
            foreach (JObject jo in (benefits != null) ? benefits.ToList() : null)
            {
                if (jo["benListCounter"] == null)
                {
                    jo.Add("benListCounter", dnum);
                    jsonBenListCounter2.Add(jo);
                }
                dnum++;
            }
            if (dnum > 0)
            {
                benefits = (jsonBenListCounter2 != null) ? jsonBenListCounter2.ToList() : null;
            }

            // For MAP/GAP products and agent codes starting with one of the listed prefixes
            // (compared lower-case), only certain entries are kept. These are entries whose
            // question_name mentions ambulance, short stay, skilled nursing, short duration,
            // association dues or " fee", or whose id starts with the product, "kd_" plus the
            // product, or "spouse".
            if (product.StartsWith("MAP") || product.StartsWith("GAP"))
            {
                var isRemoveZipCodeAgtCode = "0116EH|011ipad2|011BB123|011CC123|011MOD19|011MODJJ|011MODLL".Trim().ToString().ToLower().Split('|').ToList();
                if (isRemoveZipCodeAgtCode.Any(a => agtcode.ToLower().StartsWith(a)))
                {
                        benefits?.RemoveAll(bd => (!((string)bd["question_name"]).ToLower().Contains("ambulance") && !((string)bd["question_name"]).ToLower().Contains("short stay") && !((string)bd["id"]).ToLower().StartsWith(product.ToLower()) && !((string)bd["question_name"]).ToLower().Contains("skilled nursing") &&
                                                 !((string)bd["question_name"]).ToLower().Contains("short duration") && !((string)bd["question_name"]).ToLower().Contains("association dues") && !((string)bd["id"]).ToLower().StartsWith("kd_" + product.ToLower()) && !((string)bd["id"]).ToLower().StartsWith("spouse") && !((string)bd["question_name"]).ToLower().Contains(" fee")));
                    // Skilled nursing entries are then thinned. For products other than MAP20 and
                    // GAP20, all but switch types are dropped. For MAP20/GAP20, the "option 1"
                    // ones are dropped unless the issue state is MD.
                    if (product != "MAP20" && product != "GAP20")
                    {
                        benefits?.RemoveAll(bd => (((string)bd["question_name"]).ToLower().Contains("skilled nursing") && !((string)bd["type"]).ToLower().Contains("switch")));
                    }
                    else
                    {
                        benefits?.RemoveAll(bd => (((string)bd["question_name"]).ToLower().Contains("skilled nursing") && ((string)bd["question_name"]).ToLower().Contains("option 1") && policy.PolicyControl.IssueState != "MD"));
                    }
                    if (benefits != null)
                    {
                        // Short stay and short duration entries stay only when some entry's
                        // display_name is "6 days", ignoring case.
                        if (!benefits.Any(bd => ((string)bd["display_name"])?.ToLower() == "6 days"))
                        {
                            benefits?.RemoveAll(bd => (((string)bd["question_name"]).ToLower().Contains("short stay")) || (((string)bd["question_name"]).ToLower().Contains("short duration")));
                        }
                    }
                }
            }

            // For HGSTC issued in TN, the inflation key-definition entries are removed.
            if (product == "HGSTC" && policy.PolicyControl.IssueState == "TN")
            {
                benefits?.RemoveAll(bd => (((string)bd["id"]).Contains("KD_HGSTC_INFLATION")));
            }

            if (benefits == null)
            {
                return null;
            }
            else
            {
                // Returns a new copy of the list.
                return benefits.ToList();
            }
        }


        /// <summary>
        /// Joins the IDENT of every parent-control row for the product, key and state, at the
        /// floored age and given date, into one colon-separated string. Rows A and B give "A:B"; no
        /// rows give an empty string.
        /// </summary>
        private string GetAllParentsForProductAndKDKey(string product, string KDKey, string state, decimal age, int dateTimeInt)
        {
            string parentstr = "";
            List<DRABEVOModel.ParentControl> data = _db.Execute<DRABEVOModel.ParentControl>(Queries.GetParentCoverageIdsForProductAndKey(), new object[] { product, state, product, product, state, state, Math.Floor(age), dateTimeInt, product, KDKey }).ToList();
            foreach (DRABEVOModel.ParentControl childdata in data)
            {
                parentstr += childdata.IDENT + ':';
            }

            // Drops the ':' left after the last IDENT.
            string parentstrFinal = parentstr.Length > 0 ? parentstr.Substring(0, parentstr.Length - 1) : parentstr;

            return parentstrFinal;
        }

        /// <summary>
        /// Reads the individual count for a product from the first row its query returns. That
        /// row's text must have an integer after its first underscore, e.g. "X_3" gives 3. No rows
        /// give 0, which GetBenefits treats the same as 1.
        /// </summary>
        public int CheckForMultipleIndividuals(string prod)
        {
            int count = 0;
            string sql = "";
            sql = Queries.CheckForMultipleIndividuals_SQL();
            object[] parms = { prod };
            List<StringData> data = _db.Execute<StringData>(sql, parms).ToList();
            if (data.Count > 0)
            {
                count = Convert.ToInt32(data[0].data.Split('_')[1]);
            }
            return count;
        }

        /// <summary>
        /// Replaces this product's "Copy for" rows with per-person select rows added to the end of
        /// the list it was given; it changes that list in place and returns it.
        /// </summary>
        private static List<PCOMP_GWCMPAUX> ExpandCopyForSelects(int hasSpouseOption, List<PCOMP_GWCMPAUX> benefits, string product)
        {
            var cfBens = benefits.Where(w => w.CONTROL_TYPE.Contains("Copy for")).ToList();
            var copyforsOrderedByName = new Dictionary<string, List<PCOMP_GWCMPAUX>>();
            var updatedList = new List<PCOMP_GWCMPAUX>();
            var removeFromOriginal = new List<string>();

            // Rows are handled in groups that share the DISPLAY_NAME text before the first '/'.
            var groupedbenefits = cfBens.GroupBy(g => g.DISPLAY_NAME.Split('/')[0]);
            foreach (var bengrp in groupedbenefits)
            {
                foreach (PCOMP_GWCMPAUX todo in bengrp)
                {
                    string ctrltype = todo.CONTROL_TYPE;
                    string covid = todo.COVERAGE_ID;
                    // CONTROL_TYPE must hold "Copy for=" followed by a ';'-separated target list
                    // that ends at the first ':'. For example, "Copy for=Primary;Spouse:..." gives
                    // Primary and Spouse. Without a ':' after the prefix, Substring throws.
                    var cfs = ctrltype.Substring("Copy for=".Length, ctrltype.IndexOf(':') - "Copy for=".Length).Split(';');
                    foreach (string cf in cfs)
                    {
                        if (!removeFromOriginal.Contains(cf))
                        {
                            removeFromOriginal.Add(cf);
                        }
                        // Each target gets its own deep copy as a "Group/Select" row of this
                        // product. Primary, Spouse and Dependents (any case) get the suffix :P, :S
                        // or :K, a name prefix, and ATTACH_TO IN, SP or K; other targets keep the
                        // copied id and name.
                        PCOMP_GWCMPAUX newto = MakeDeepCopyOfItem(todo);
                        newto.PRODUCT_ID = product;
                        newto.CONTROL_TYPE = "Group/Select";
                        if (cf.ToLower() == "primary")
                        {
                            newto.COVERAGE_ID = newto.COVERAGE_ID + ":P";
                            newto.DISPLAY_NAME = "Primary " + newto.DISPLAY_NAME;
                            newto.ATTACH_TO = "IN";
                        }
                        else if (cf.ToLower() == "spouse")
                        {
                            newto.COVERAGE_ID = newto.COVERAGE_ID + ":S";
                            newto.DISPLAY_NAME = "Spouse " + newto.DISPLAY_NAME;
                            newto.ATTACH_TO = "SP";
                        }
                        else if (cf.ToLower() == "dependents")
                        {
                            newto.DISPLAY_NAME = "Dependents " + newto.DISPLAY_NAME;
                            newto.COVERAGE_ID = newto.COVERAGE_ID + ":K";
                            newto.ATTACH_TO = "K";
                        }
                        // Copies are bucketed by the source row's COVERAGE_ID.
                        List<PCOMP_GWCMPAUX> copyGroup;
                        if (!copyforsOrderedByName.ContainsKey(covid))
                        {
                            copyGroup = new List<PCOMP_GWCMPAUX>();
                            copyforsOrderedByName.Add(covid, copyGroup);
                        }
                        else
                        {
                            copyGroup = copyforsOrderedByName[covid];
                        }
                        copyGroup.Add(newto);
                    }
                }
                // This runs once per display-name group and walks the copies collected for that
                // group; the collection is cleared afterwards.
                foreach (var cltn in removeFromOriginal)
                {
                    // Copies are taken in order of target name, then bucket, then copy. Matching
                    // is a case-sensitive prefix test on DISPLAY_NAME, and the target names
                    // collected stay in the list across groups.
                    foreach (var ctlt in copyforsOrderedByName.Keys)
                    {
                        foreach (var tp in copyforsOrderedByName[ctlt])
                        {
                            if (tp.DISPLAY_NAME.StartsWith(cltn))
                            {
                                updatedList.Add(tp);
                            }
                        }
                    }
                }
                copyforsOrderedByName.Clear();
            }

            // Only "Copy for=" rows whose PRODUCT_ID is this product are removed; the copies are
            // not in benefits yet, so this leaves them alone.
            benefits.RemoveAll(r => r.CONTROL_TYPE.Contains("Copy for=") && r.PRODUCT_ID == product);

            string newCoverageId = "";

            foreach (var item in updatedList)
            {
                // Copies whose display name has no '/' get each ':' in COVERAGE_ID replaced by
                // "_CF_", e.g. "ABC:S" becomes "ABC_CF_S", and "/triggerCondDDL" is appended to
                // the name. The other copies keep the colon form.
                if (item.DISPLAY_NAME.Split('/').Length == 1)
                {
                    newCoverageId = item.COVERAGE_ID.Replace(":", "_CF_");
                    item.COVERAGE_ID = newCoverageId;
                    item.DISPLAY_NAME = item.DISPLAY_NAME + "/triggerCondDDL";
                }
            }
            // The copies go after all remaining rows.
            benefits.AddRange(updatedList);

            return benefits;
        }         
    }
}
