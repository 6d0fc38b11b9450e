/*
 * Computes one coverage's premium factor from SQLite rate tables, using the form field id and
 * value, the policy's insured data and a JSON object of form fields. The id is first normalised
 * into a coverage id, a spouse or insured side, a state and an issue-date key. Coverages with key
 * definitions take a segment and key-definition path that tries quote queries from strictest to
 * loosest, and the rest take a unit-value path with band and dependent handling. Rates of
 * coverages named in the combine-premium setting are then added. The total is scaled by product
 * modifier, payment-mode factor or base amount, and dependent count. For modifier coverages it
 * also writes ROP factor and beneficiary flags onto the passed policy objects.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Collections.Generic;
using SQLite;

namespace MobileAgentPortal
{
	public partial class DRABEVODatabase
	{
        /// <summary>
        /// Returns 0 when no rate table applies or no rate row is found; otherwise returns the
        /// scaled factor. jdata must be valid JSON because it is parsed with JObject.Parse on the
        /// key-definition path. childBenefits is only passed to UpdateChildBenefits for each
        /// combined coverage that gets a rate.
        /// </summary>
        public decimal GetBenefitAmount(string id, string value, string pmtmode, string product, PortalOutputPolicy data, string benefitPeriod, int benefitAmount, string uwcls, string depfldvalue, string depfldid, string secondaryId, decimal baseamount, PortalOutputPoliciesPolicy policy, Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childBenefits = null, string jdata = "{}")
        {
            // Dashes become spaces so form ids match coverage ids that contain spaces, and the
            // "dynamic_" prefix is removed; for example "dynamic_AB-1_CF_S" becomes "AB 1_CF_S".
            id = id.Replace('-', ' ').Replace("dynamic_", "");
            var cashflowId = "";
            // An id such as "AB 1_CF_S" is split into id "AB 1" and cashflowId "S"; only the first
            // two pieces are kept if "_CF_" appears more than once.
            if (id.Contains("_CF_"))
            {
                //Checked for BRIVOLIO2020 Cashflow
                String[] strlist = id.Split(new string[] { "_CF_" }, StringSplitOptions.None);
                // From here on, id no longer carries the cashflow suffix, and every later Contains
                // test on id sees only the part before "_CF_".
                id = strlist[0];
                cashflowId = strlist[1];
            }
            //Checked for BRIVOLIO2020 Dyanmic Moe or Dynamic Moe Plus
            if (id.Contains(":") && id.Split(':')[1] != null && (id.Split(':')[1].Length > 0))
            {
                cashflowId = id.Split(':')[1];
            }            
            // The colon suffix is always removed, whether or not it was used, so cov_id and all
            // later lookups work on the bare id.
            id = id.Split(':')[0];
            decimal factor = 0;
            int val = -1;
            // The issue state is passed as the state argument to almost every query below and to
            // SelectCovID, GetFactor and the modifier lookups.
            string ri = data.PolicyControl.IssueState;
            // productModifier and spmuFactor start at 1 so that multiplying by them has no effect
            // when no row is found; unitamount starts at 0 and is set by whichever path runs.
            decimal unitamount = 0, productModifier = 1, spmuFactor = 1;
            int BandSeq = 0;
            string covid = "", gender = "";
            decimal smpRate = 0;
            var cov_id = id;
            var kdseg = "";
            var segId = "";
            int issueage = 0, ia = 0;
            // The product's rate table name; it may be swapped for the PAAGERAT table below, and
            // an empty result makes the method return 0.
            var rt = GetRateTable(product, "");
            List<benefit_add_value_amounts> benefit_add_value_amounts = null;
            // Spouse-side coverage (id containing "_spouse" or "_2spouse", or cashflowId "S")
            // reads the second NameInfo entry, so NameInfo must hold at least two entries in that
            // case.
            if (id.Contains("_spouse") || cashflowId == "S" || id.Contains("_2spouse"))
            {
                // Fractional ages are floored, e.g. an IssueAge of 45.7 gives issueage 45.
                issueage = (int)Math.Floor(data.NameInfo[1].IssueAge);
            }
            else
            {
                issueage = (int)Math.Floor(data.NameInfo[0].IssueAge);
            }

            // Rate queries take ia, which is one more than the floored age, so 45.7 is rated at
            // 46; the raw issueage is used only to filter coverage rows.
            ia = issueage + 1;
            // Gender uses the same spouse-or-insured choice as the age, so both always come from
            // one NameInfo entry.
            if (id.Contains("_spouse") || cashflowId == "S" || id.Contains("_2spouse"))
            {
                gender = data.NameInfo[1].Gender;
            }
            else
            {
                gender = data.NameInfo[0].Gender;
            }

            // An id like "ABC_P1" with product "P1" yields cov_id "P1" (the second underscore
            // piece), unless the id carries the "KD_" + product form.
            if (id.Contains("_" + product) && !id.Contains("KD_" + product))
            {
                cov_id = id.Split('_')[1];
            }
            // The "KD_" prefix and spouse suffixes are removed before SelectCovID maps the bare id
            // for the issue state.
            cov_id = SelectCovID(ri, cov_id.Replace("KD_", "").Replace("_spouse", "").Replace("_2spouse", ""));

            var dt = data.PolicyControl.IssuedDate;
            // The issue date becomes a yyyymmdd integer (year * 10000 + month * 100 + day), so it
            // compares in date order against effective-date columns in the query.
            int cov_rid = (Convert.ToInt32(dt.Year) * 10000) + (Convert.ToInt32(dt.Month) * 100) + Convert.ToInt32(dt.Day);
            // Loads the coverage rows for this product, state, issue date and age once; the Where
            // filters below read this list in memory instead of querying again.
            var pcomp_gwcmpaux = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_sql(), product, ri, product, product, ri, cov_rid, product, ri, cov_rid, ri, issueage, cov_rid).ToList();          

            string sql = "";
            string jsql = "";

            // When the coverage has sex-specific rates, a sex_code filter is appended to later
            // quote SQL; single quotes in the gender are doubled so the literal stays well formed.
            List<PCOMP_GWCMPAUX> sexList = pcomp_gwcmpaux.Where(p => p.COVERAGE_ID == cov_id && p.SEX_CODE == "Y").ToList();
            string idTemp = "";
            if (sexList.Count() > 0)
            {
                sql = " and sex_code = '" + gender?.Replace("'", "''") + "' ";
            }

            // Coverages with line of business "L" are rated from the PAAGERAT table unless the
            // current table name already contains it.
            List<PCOMP_GWCMPAUX> PolColCovrs = pcomp_gwcmpaux.Where(p => p.COVERAGE_ID == cov_id && p.LINE_OF_BUS == "L").ToList();
            if (PolColCovrs.Count() > 0)
            {
                rt = !rt.Contains("PAAGERAT") ? "PAAGERAT" : rt;
            }

            if (rt == string.Empty)
            {
                return 0;
            }

            // Coverage ids with any key-definition rows take the segment and key-definition
            // branch; all others take the unit-value branch further down.
            var KDefList = _db.Execute<StringData>(Queries.CheckKeyDefByCoverageID_SQL(), product, cov_id).Select(p => p.data).ToList();
            decimal var_amt = 1;

            if (KDefList.Count() > 0)
            {
                // If the group value is missing or not numeric, TryParse leaves unitamount at 0.
                var BenefitTypeAndUnitValue = GetBenefitTypeAndUnitValue(cov_id);
                decimal.TryParse(BenefitTypeAndUnitValue?.group, out unitamount);
                var bandList = _db.Execute<StringData>(Queries.band_limits_SQL(), cov_id);
                // BandSeq is the 1-based position of the first slash-separated limit that is at
                // least benefitAmount; with limits "1000/5000/10000" and an amount of 3000 it is
                // 2, and an amount above every limit leaves it 0.
                if (bandList.Count > 0)
                {
                    for (int i = 0; i < bandList[0].data.Split('/').Length; i++)
                    {
                        if (benefitAmount <= Convert.ToInt32(bandList[0].data.Split('/')[i]))
                        {
                            BandSeq = i + 1;
                            break;
                        }
                    }
                }
                // The segment lookups run in a fixed order: generic segment 1, then the generic
                // substitution segment, then their state-specific versions. A later non-empty
                // result overwrites an earlier one, so state rows win over generic ones.
                var data2 = _db.Execute<StringData>(Queries.SEGT_ID_SQL(), cov_id, 1);
                if (data2.Count > 0)
                {
                    segId = data2[0].data;
                }
                data2 = _db.Execute<StringData>(Queries.SEGT_ID_SQL(), cov_id, SUBSTITUTION_SEGMENT_ID);
                if (data2.Count > 0)
                {
                    kdseg = data2[0].data;
                }
                data2 = _db.Execute<StringData>(Queries.Substitution_SEGT_ID_SQL(), cov_id, ri, 1);
                if (data2.Count > 0)
                {
                    segId = data2[0].data;
                }
                data2 = _db.Execute<StringData>(Queries.Substitution_SEGT_ID_SQL(), cov_id, ri, SUBSTITUTION_SEGMENT_ID);
                if (data2.Count > 0)
                {
                    kdseg = data2[0].data;
                }
                // The underwriting-class factor comes from the rate table for segment, age and
                // class; a null uwcls or a missing row keeps it at 1.
                spmuFactor = 1;
                if (uwcls != null)
                {
                    data2 = _db.Execute<StringData>(Queries.GetRateFromRateTable(rt), segId, ia, uwcls);
                    if (data2.Count > 0)
                    {
                        spmuFactor = Convert.ToDecimal(data2[0].data);
                    }
                }
                // A null benefit period is sent as an empty string so the key-definition lookup
                // still gets a value.
                if (benefitPeriod == null)
                {
                    benefitPeriod = string.Empty;
                }
                // The key-definition value is padded to two characters: "5" becomes "05", while
                // "12" stays "12".
                data2 = _db.Execute<StringData>(Queries.KEY_DEF_DHCP(), kdseg, benefitPeriod);
                if (data2.Count > 0)
                {
                    if (data2[0].data.TrimEnd().Length > 1)
                    {
                        covid = data2[0].data.Trim();
                    }
                    else
                    {
                        covid = "0" + data2[0].data.Trim();
                    }
                    Convert.ToInt32(data2[0].data);
                }
                // This lookup reads the key definition for kdseg; a value of "1" with covid still
                // empty does not change covid.
                data2 = _db.Execute<StringData>(Queries.KEY_DEF(), kdseg);
                if ((data2.Count > 0) && data2[0].data == "1" && covid == "")
                {
                    covid = "";
                }

                // If no key-definition value was found, the benefit add-value rows whose target
                // equals kdseg are scanned. For each one whose benefit_code is one of this
                // policy's coverages, the matching selected benefit's ExtKey1 is used. The side is
                // spouse or insured, and coverage spaces are turned back into dashes to match
                // ProductId.
                if (covid == "")
                {
                    foreach (var b in GetBenefitAddValues())
                    {
                        var tmpkd_val = pcomp_gwcmpaux.Where(p => p.COVERAGE_ID == b.benefit_code && b.benefit_code_to_set == kdseg).FirstOrDefault();
                        if (tmpkd_val != null)
                        {
                            if (id.Contains("_spouse"))
                            {
                                covid = policy.BenefitInfoForSpouse.Where(p => p.ProductId == (tmpkd_val?.COVERAGE_ID.Replace(" ", "-")))?.FirstOrDefault()?.ExtKey1;
                            }
                            else
                            {
                                covid = policy.BenefitInfoForInsured.Where(p => p.ProductId == (tmpkd_val?.COVERAGE_ID.Replace(" ", "-")))?.FirstOrDefault()?.ExtKey1;
                            }
                            // The scan stops at the first non-null ExtKey1; if none matches, covid
                            // can end up null.
                            if (covid != null)
                            {
                                break;
                            }
                        }
                    }
                }

                // Form answers are read from jdata by keys of the form "fldKD_<id>_<key>" or
                // "fldKD_<product>_<key>", with "_spouse" added for spouse-side ids.
                JObject jObjVal = JObject.Parse(jdata);
                // Coverages flagged as having several key definitions build an extra SQL filter
                // from every rate-affecting definition instead of using the single covid value.
                if (pcomp_gwcmpaux.Where(b => b.COVERAGE_ID == cov_id && b.KDEF_MULTIPLE == "Y").Count() > 0)
                {
                    List<KeyDefinitions> lKeyDefinitions = GetKeyDefinitionsForCoverageId(ri, cov_id);
                    var kdefstr = "";
                    if (ProductIsBRIVOLIO(product))
                    {
                        // For products where ProductIsBRIVOLIO is true, spaces in id are turned
                        // back into dashes so the JSON field names match the form ids; an id whose
                        // only space is at position 0 is left as is.
                        if (id.IndexOf(" ") > 0)
                        {
                            id = id.Replace(" ", "-");
                        }
                    }
                    foreach (KeyDefinitions kdef in lKeyDefinitions)
                    {
                        // Only definitions that affect rates matter. A default-set definition
                        // always adds its clause, and a variance definition sets var_amt instead
                        // of adding a clause. Any other definition adds its clause only when the
                        // form answer equals KD_DEF. For example, KEY_NUM 2 with DESC_NUM 3 adds "
                        // AND KR.KEY_02 = 3 ".
                        if (kdef.AFFECT_RATES == "Y")
                        {
                            if (kdef.DEFAULT_SET == "Y")
                            {
                                kdefstr = kdefstr + " AND KR.KEY_0" + kdef.KEY_NUM.ToString() + " = " + kdef.DESC_NUM.ToString() + " ";
                            }
                            else if (kdef.IS_VARIANCE == "Y")
                            {
                                string KEYDEF_ID = ""; string vault = "";
                                KEYDEF_ID = (kdef.DESC_NUM.ToString());
                                // vault is the key filter without the KR. alias, passed to
                                // GetVarianceBasedOnVarianceId for that lookup.
                                vault = " AND KEY_0" + kdef.KEY_NUM.ToString() + " = " + KEYDEF_ID;
                                if (!ProductIsBRIVOLIO(product))
                                {
                                    // The id-based field name is tried first; the product-based
                                    // name is tried only when the id-based field is absent from
                                    // the JSON.
                                    if (jObjVal["fldKD_" + id.Replace("_spouse", "") + "_" + kdef.KD_KEY.Trim().Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")] != null)
                                    {
                                        if (jObjVal["fldKD_" + id.Replace("_spouse", "") + "_" + kdef.KD_KEY.Trim().Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")].ToString() == kdef.KD_DEF.Trim())
                                        {
                                            // var_amt is overwritten by each matching variance
                                            // definition, so when several match, the last one in
                                            // lKeyDefinitions decides the multiplier.
                                            var_amt = GetVarianceBasedOnVarianceId(id.Replace("-", " "), (string)jObjVal["product_code"], ri, segId, ia, KEYDEF_ID, rt, kdef.KD_KEY.Split(' ')[0], vault);
                                        }
                                    }
                                    else
                                    {
                                        if (jObjVal["fldKD_" + product + "_" + kdef.KD_KEY.Trim().Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")] != null)
                                        {
                                            if (jObjVal["fldKD_" + product + "_" + kdef.KD_KEY.Trim().Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")].ToString() == kdef.KD_DEF.Trim())
                                            {
                                                var_amt = GetVarianceBasedOnVarianceId(id.Replace("-", " "), (string)jObjVal["product_code"], ri, segId, ia, KEYDEF_ID, rt, kdef.KD_KEY.Split(' ')[0], vault);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For BRIVOLIO products the key is not trimmed before the spaces
                                    // are replaced, so the field names differ from the branch
                                    // above when KD_KEY has padding.
                                    if (jObjVal["fldKD_" + id.Replace("_spouse", "") + "_" + kdef.KD_KEY.Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")] != null)
                                    {
                                        if (jObjVal["fldKD_" + id.Replace("_spouse", "") + "_" + kdef.KD_KEY.Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")].ToString() == kdef.KD_DEF.Trim())
                                        {
                                            var_amt = GetVarianceBasedOnVarianceId(id.Replace("-", " "), (string)jObjVal["product_code"], ri, segId, ia, KEYDEF_ID, rt, kdef.KD_KEY.Split(' ')[0], vault);
                                        }
                                    }
                                    else
                                    {
                                        if (jObjVal["fldKD_" + product + "_" + kdef.KD_KEY.Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")] != null)
                                        {
                                            if (jObjVal["fldKD_" + product + "_" + kdef.KD_KEY.Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")].ToString() == kdef.KD_DEF.Trim())
                                            {
                                                var_amt = GetVarianceBasedOnVarianceId(id.Replace("-", " "), (string)jObjVal["product_code"], ri, segId, ia, KEYDEF_ID, rt, kdef.KD_KEY.Split(' ')[0], vault);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (!ProductIsBRIVOLIO(product))
                                {
                                    if (jObjVal["fldKD_" + id.Replace("_spouse", "") + "_" + kdef.KD_KEY.Trim().Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")] != null)
                                    {
                                        if (jObjVal["fldKD_" + id.Replace("_spouse", "") + "_" + kdef.KD_KEY.Trim().Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")].ToString() == kdef.KD_DEF.Trim())
                                        {
                                            kdefstr = kdefstr + " AND KR.KEY_0" + kdef.KEY_NUM.ToString() + " = " + kdef.DESC_NUM.ToString() + " ";
                                        }
                                    }
                                    else
                                    {
                                        if (jObjVal["fldKD_" + product + "_" + kdef.KD_KEY.Trim().Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")] != null)
                                        {
                                            if (jObjVal["fldKD_" + product + "_" + kdef.KD_KEY.Trim().Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")].ToString() == kdef.KD_DEF.Trim())
                                            {
                                                kdefstr = kdefstr + " AND KR.KEY_0" + kdef.KEY_NUM.ToString() + " = " + kdef.DESC_NUM.ToString() + " ";
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (jObjVal["fldKD_" + id.Replace("_spouse", "") + "_" + kdef.KD_KEY.Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")] != null)
                                    {
                                        if (jObjVal["fldKD_" + id.Replace("_spouse", "") + "_" + kdef.KD_KEY.Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")].ToString() == kdef.KD_DEF.Trim())
                                        {
                                            kdefstr = kdefstr + " AND KR.KEY_0" + kdef.KEY_NUM.ToString() + " = " + kdef.DESC_NUM.ToString() + " ";
                                        }
                                    }
                                    else
                                    {
                                        if (jObjVal["fldKD_" + product + "_" + kdef.KD_KEY.Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")] != null)
                                        {
                                            if (jObjVal["fldKD_" + product + "_" + kdef.KD_KEY.Replace(' ', '-') + (id.Contains("_spouse") ? "_spouse" : "")].ToString() == kdef.KD_DEF.Trim())
                                            {
                                                kdefstr = kdefstr + " AND KR.KEY_0" + kdef.KEY_NUM.ToString() + " = " + kdef.DESC_NUM.ToString() + " ";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Each fallback query runs only when the one before it returned no rows: first
                    // with both state arguments, then with one, then with none. The next drops the
                    // key-definition filter but keeps the state, and the last drops both. The
                    // first non-empty result supplies the rate.
                    data2 = _db.Execute<StringData>(Queries.Quote_Option1_SQL_MultKDefs(rt, sql, kdefstr), benefitAmount, unitamount, spmuFactor, segId, segId, ri, ri, ia, BandSeq);

                    if (data2.Count == 0)
                    {
                        data2 = _db.Execute<StringData>(Queries.Quote_Option2_SQL_MultKdefs(rt, sql, kdefstr), benefitAmount, unitamount, spmuFactor, segId, segId, ri, ia, BandSeq);
                        if (data2.Count == 0)
                        {
                            data2 = _db.Execute<StringData>(Queries.Quote_Option3_SQL_MultKDefs(rt, sql, kdefstr), benefitAmount, unitamount, spmuFactor, segId, ia, BandSeq);
                            if (data2.Count == 0)
                            {
                                data2 = _db.Execute<StringData>(Queries.Quote_Option3_NoKdef_SQL_With_state(rt, sql), benefitAmount, unitamount, spmuFactor, segId, ri, ia, BandSeq);
                                if (data2.Count == 0)
                                {
                                    data2 = _db.Execute<StringData>(Queries.Quote_Option3_NoKdef_SQL(rt, sql), benefitAmount, unitamount, spmuFactor, segId, ia, BandSeq);
                                }
                            }

                        }
                    }

                }
                else
                {
                    // The single-definition chain passes covid as a parameter and loosens the same
                    // way. Its last attempt, run only when the JSON field IncreaseBenefitGAP19 is
                    // "Yes", replaces every "@@" in the query text with "FL".
                    data2 = _db.Execute<StringData>(Queries.Quote_Option1_SQL(rt, sql), benefitAmount, unitamount, spmuFactor, segId, segId, ri, ri, ia, covid, BandSeq);
                    if (data2.Count == 0)
                    {
                        data2 = _db.Execute<StringData>(Queries.Quote_Option2_SQL(rt, sql), benefitAmount, unitamount, spmuFactor, segId, segId, ri, ia, covid, BandSeq);
                        if (data2.Count == 0)
                        {
                            data2 = _db.Execute<StringData>(Queries.Quote_Option3_SQL(rt, sql), benefitAmount, unitamount, spmuFactor, segId, ia, covid, BandSeq);
                            if (data2.Count == 0)
                            {
                                data2 = _db.Execute<StringData>(Queries.Quote_Option3_NoKdef_SQL(rt, sql), benefitAmount, unitamount, spmuFactor, segId, ia, BandSeq);                               
                                if (data2.Count == 0)
                                {
                                    if(jObjVal["IncreaseBenefitGAP19"] != null && (string)jObjVal["IncreaseBenefitGAP19"] == "Yes")
                                    {
                                        data2 = _db.Execute<StringData>(Queries.Quote_Option3_NoKdef_SQL(rt, sql).Replace("@@", "FL"), benefitAmount, unitamount, spmuFactor, segId, ia, BandSeq);
                                    }
                                }
                            }
                        }
                    }
                }

                // A rate that is not a valid decimal leaves factor at 0, which leads to the early
                // return of 0 further down.
                if (data2 != null)
                {
                    if (data2.Count > 0)
                    {
                        decimal.TryParse(data2[0].data, out factor);
                    }
                }
                // The key-definition rate is scaled by the re-rate modifier for the segment pair
                // and then by the variance multiplier, which stays 1 when no variance definition
                // matched.
                factor *= GetModifierReRate(segId, kdseg, rt, ri, ia, 0);
                factor *= var_amt;
            }
            else
            {
                // An id ending in "_0" is swapped for the dependent field id and value when a
                // dependent value is supplied.
                if (id.Substring(id.Length - 2, 2) == "_0" && depfldvalue != null)
                {
                    value = depfldvalue;
                    id = depfldid;
                }

                BandSeq = 0;
                // Suffix lengths are 7 for "_spouse" and 8 for "_2spouse", so "ABC_spouse" gives
                // "ABC"; an id containing "_2spouse" does not contain "_spouse", so the branches
                // do not overlap.
                if (id.Contains("_spouse"))
                {
                    idTemp = id.Substring(0, id.Length - 7);
                }
                else if (id.Contains("_2spouse"))
                {
                    idTemp = id.Substring(0, id.Length - 8);
                }
                else if (id.Contains("_" + product) && !id.Contains("KD_" + product))
                {
                    idTemp = id.Split('_')[1];
                }
                else
                {
                    idTemp = id;
                }

                // Outside ProductIsBRIVOLIO products, dependent-count fields are rated by the
                // dependent field id and value instead of their own id.
                if (!ProductIsBRIVOLIO(product))
                {
                    if (idTemp.Contains("DependentsNumber"))
                    {
                        idTemp = depfldid;
                        value = depfldvalue;
                    }
                }
                else
                {
                    // For BRIVOLIO, a non-numeric dependent value sets val to -1, which later leaves
                    // the premium unscaled. An empty or null value leaves val at its initial -1.
                    if (depfldvalue != null && depfldvalue.Length > 0 && !int.TryParse(depfldvalue, out val))
                    {
                        val = -1;
                    }
                    if (idTemp.Contains("DependentsNumber"))
                    {
                        idTemp = depfldid;
                        value = depfldvalue;
                    }
                }
                // The coverage's value of a benefit unit sets unitamount when a row exists;
                // otherwise it stays as set earlier.
                var rateData = _db.Execute<StringData>(Queries.VALUE_OF_BEN_UNIT_Option2_SQL(), idTemp, product);

                if (rateData.Count > 0)
                {
                    unitamount = Convert.ToDecimal(rateData[0].data);
                }

                // A checkbox value "selected" or an empty value is replaced by the benefit amount,
                // but only when that amount is above 1.
                if (value == "selected" || value == "")
                {
                    if (benefitAmount > 1)
                    {
                        value = benefitAmount.ToString();
                    }
                }
                // Non-integer values take two forms. "CODE:$500" becomes "500", and the add-value
                // amounts for "<product>:CODE" are loaded for the combine step. Any other
                // non-integer value, such as a flag, is rated as 1 unit with unitamount 1.
                if (!int.TryParse(value, out var intVal) && value != null)
                {
                    if (value.Split(':')?.Length > 1)
                    {
                        string benefitCode = value;
                        value = benefitCode.Split(':')[1];
                        value = value.Replace("$","");
                        var addvcode = product +  ":" + benefitCode.Split(':')[0];
                        benefit_add_value_amounts = _db.Execute<benefit_add_value_amounts>(Queries.Benefit_Add_Value_Amounts_SQL(), addvcode);
                    }
                    else
                    {
                        value = "1";
                        unitamount = 1;
                    }
                }
                string rateSql = Queries.pcomp_gwcmpaux_Option2_SQL(false);
                var cp = _db.Execute<PCOMP_GWCMPAUX>(rateSql, idTemp, product, ri);
                if (cp.Count > 0)
                {
                    // The band is found as in the key-definition branch, but against the coverage
                    // row's BAND_LIMITS and the rated value; BandSeq 0 adds no band filter.
                    for (int i = 0; i < cp[0].BAND_LIMITS.Trim().Split('/').Length && !string.IsNullOrWhiteSpace(cp[0].BAND_LIMITS); i++)
                    {
                        if (Convert.ToInt32(value) <= Convert.ToInt32(cp[0].BAND_LIMITS.Trim().Split('/')[i]))
                        {
                            BandSeq = i + 1;
                            break;
                        }
                    }
                    if (BandSeq > 0)
                    {
                        jsql = " AND KR.BAND = " + BandSeq.ToString();
                    }
                    // Coverages with value type "U" use a unit amount of 1, overriding the value
                    // read above.
                    if (cp[0].VALUE_TYPE.Trim() == "U")
                    {
                        unitamount = 1;
                    }
                }

                // jsonAmountField keeps the coverage id for the segment lookups while idTemp is
                // replaced by the segment id, with the state-specific segment taking priority over
                // the generic one.
                string jsonAmountField = idTemp;
                rateData = _db.Execute<StringData>(Queries.SEGT_ID_SQL(), jsonAmountField, 1);
                if (rateData.Count > 0)
                {
                    idTemp = rateData[0].data;
                }
                rateData = _db.Execute<StringData>(Queries.Substitution_SEGT_ID_SQL(), jsonAmountField, ri, 1);
                if (rateData.Count > 0)
                {
                    idTemp = rateData[0].data;
                }

                rateSql = Queries.Quote_Option5_SQL(rt, sql + jsql);
                // Child or K-attached coverages, and BRIVOLIO quotes with a positive dependent count,
                // are rated at age 1 (the last argument).
                if (pcomp_gwcmpaux.Where(p => p.COVERAGE_ID == id && (p.ATTACH_TO == "CH" || p.ATTACH_TO.StartsWith("K")))?.Count() > 0 || val > 0)
                {
                    // depfldid and depfldvalue are parallel slash-separated lists, such as
                    // "MaleDependentsNumberP1/FemaleDependentsNumberP1" with "2/1". Each non-zero
                    // male or female count is rated at age 1 with a fixed sex filter and
                    // multiplied by its count, giving 2 × male rate + 1 × female rate.
                    if (sql.Contains("sex_code") && depfldid.ToLower().Contains("dependentsnumber"))
                    {
                        decimal tempat = 0;
                        var depid = depfldid?.Split('/');
                        for (int i = 0; i < depid.Length; i++)
                        {
                            if (depfldid.Split('/')[i].Trim() == "MaleDependentsNumber" + product)
                            {
                                if (depfldvalue?.Split('/')[i].Trim() != "0")
                                {
                                    sql = " and sex_code = 'M' ";
                                    var query = Queries.Quote_Option5_SQL(rt, sql);
                                    // sql is overwritten with the fixed sex filter here, and that
                                    // text is what later reaches GetModifierIdForProduct unless
                                    // the combine loop replaces it.
                                    rateData = _db.Execute<StringData>(query, value, unitamount, idTemp, ri, 1);
                                    if (rateData.Count > 0)
                                    {
                                        tempat += (Convert.ToDecimal(rateData[0].data) * Convert.ToInt16(depfldvalue?.Split('/')[i]));
                                    }
                                }
                            }
                            if (depfldid.Split('/')[i].Trim() == "FemaleDependentsNumber" + product)
                            {
                                if (depfldvalue?.Split('/')[i].Trim() != "0")
                                {
                                    sql = " and sex_code = 'F' ";
                                    var query = Queries.Quote_Option5_SQL(rt, sql);
                                    rateData = _db.Execute<StringData>(query, value, unitamount, idTemp, ri, 1);
                                    if (rateData.Count > 0)
                                    {
                                        tempat += (Convert.ToDecimal(rateData[0].data) * Convert.ToInt16(depfldvalue?.Split('/')[i]));
                                    }
                                }
                            }
                        }
                        // The summed dependent total becomes the factor; the factor == 0 guard
                        // below keeps the first query row from replacing it.
                        factor = tempat;
                    }
                    else
                    {
                        // If no row exists for age 1, the lowest-sequence query is tried without
                        // an age argument.
                        rateData = _db.Execute<StringData>(rateSql, value, unitamount, idTemp, ri, 1);
                        if (rateData.Count == 0)
                        {
                            rateSql = Queries.Quote_Option5_Lowest_Seq_SQL(rt, sql + jsql);
                            rateData = _db.Execute<StringData>(rateSql, value, unitamount, idTemp, ri);
                        }
                    }
                }
                else if ((pcomp_gwcmpaux.Where(p => p.COVERAGE_ID == idTemp && (p.ATTACH_TO == "CH" || p.ATTACH_TO.StartsWith("K")))?.Count() > 0 ))
                {
                    if (sql.Contains("sex_code") && depfldid.ToLower().Contains("dependentsnumber"))
                    {
                        decimal tempat = 0;
                        var depid = depfldid?.Split('/');
                        for (int i = 0; i < depid.Length; i++)
                        {
                            if (depfldid.Split('/')[i] == "MaleDependentsNumber" + product)
                            {
                                if (depfldvalue?.Split('/')[i] != "0")
                                {
                                    sql = " and sex_code = 'M' ";
                                    var query = Queries.Quote_Option5_SQL(rt, sql);
                                    rateData = _db.Execute<StringData>(query, value, unitamount, idTemp, ri, 1);
                                    if (rateData.Count > 0)
                                    {
                                        tempat += (Convert.ToDecimal(rateData[0].data) * Convert.ToInt16(depfldvalue?.Split('/')[i]));
                                    }
                                }
                            }
                            if (depfldid.Split('/')[i] == "FemaleDependentsNumber" + product)
                            {
                                if (depfldvalue?.Split('/')[i] != "0")
                                {
                                    sql = " and sex_code = 'F' ";
                                    var query = Queries.Quote_Option5_SQL(rt, sql);
                                    rateData = _db.Execute<StringData>(query, value, unitamount, idTemp, ri, 1);
                                    if (rateData.Count > 0)
                                    {
                                        tempat += (Convert.ToDecimal(rateData[0].data) * Convert.ToInt16(depfldvalue?.Split('/')[i]));
                                    }
                                }
                            }
                        }
                        factor = tempat;
                    }
                    else
                    {
                        rateData = _db.Execute<StringData>(rateSql, value, unitamount, idTemp, ri, 1);
                    }
                }
                else if (rt.StartsWith("PAAGERAT"))
                {
                    // Coverages rated by underwriting class add a smoker filter: "Y" becomes "S",
                    // and other smoker values are passed unchanged.
                    if (pcomp_gwcmpaux.Where(p => p.COVERAGE_ID == cov_id && p.UWCLS == "Y").ToList().Count() > 0)
                    {
                        var sm = (id.Contains("_spouse")) ? policy.SmokerSpouse : policy.Smoker;
                        if (sm == "Y")
                        {
                            sm = "S";
                        }
                        sql = sql + " AND UWCLS = '" + sm?.Replace("'", "''") + "'";
                    }
                    // The band filter is added without the KR. alias, and sex_code is renamed to
                    // sex, because the life query uses these column names.
                    if (jsql != "")
                    {
                        sql += jsql.Replace("KR.", "");
                    }
                    string sqlstr = Queries.Quote_OptionLife_SQL(rt,sql.Replace("sex_code", "sex"));
                    // Coverage ids containing SLH25 are rated at age 1; all other life coverages
                    // are rated at ia.
                    if (id.Contains("SLH25"))
                    {
                        rateData = _db.Execute<StringData>(sqlstr, value, unitamount, idTemp, 1);
                    }
                    else
                    {
                        rateData = _db.Execute<StringData>(sqlstr, value, unitamount, idTemp, ia);
                    }
                }
                else
                {
                    rateData = _db.Execute<StringData>(rateSql, value, unitamount, idTemp, ri, ia);
                }

                // The first row is used only when no dependent total was already computed.
                if (rateData.Count > 0 && factor == 0)
                {
                    factor = Convert.ToDecimal(rateData[0].data);
                }
                // The unit-value rate is scaled by the "BASE" re-rate modifier for its segment.
                factor *= GetModifierReRate(idTemp, "BASE", rt, ri, ia, 0);
            }

            // A zero rate ends the method here, so combined coverages are never added to a
            // coverage that has no rate of its own.
            if (factor == 0)
            {
                return 0;
            }

            //Added for BRIVOLIO2020 for Revert dynamic cashflow
            if (benefit_add_value_amounts == null && value.Split(':').Length > 1)
            {
                string benefitCode = value;
                value = benefitCode.Split(':')[1];
                value = value.Replace("$", "");
                var addvcode = product +  ":" + benefitCode.Split(':')[0];
                benefit_add_value_amounts = _db.Execute<benefit_add_value_amounts>(Queries.Benefit_Add_Value_Amounts_SQL(), addvcode);
            }

            //Added for BRIVOLIO2020 for Combine Premium with dynamic multiplied revert back with hierarchy condition.
            if (benefit_add_value_amounts == null && secondaryId != null)
            {
                if (secondaryId.Split(':').Length > 1)
                {
                    string benefitCode = secondaryId;
                    var addvcode = product +  ":" + benefitCode.Split(':')[0];
                    benefit_add_value_amounts = _db.Execute<benefit_add_value_amounts>(Queries.Benefit_Add_Value_Amounts_SQL(), addvcode);
                }
                else if(ProductIsBRIVOLIO(product) && secondaryId != "")
                {
                    var addvcode = product + ":" + secondaryId;
                    benefit_add_value_amounts = _db.Execute<benefit_add_value_amounts>(Queries.Benefit_Add_Value_Amounts_SQL(), addvcode);
                }
            }

            //Combinde Premium logic
            var cpresult = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_Combined_SQL(), id, product);

            // The combine-premium row is looked up by the id with its spouse suffix removed, or by
            // the product part of an "X_<product>" id, matching how cov_id was derived.
            if (id.Contains("_spouse"))
            {
                cpresult = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_Combined_SQL(), id.Substring(0, id.Length - 7), product);
            }
            else if (id.Contains("_" + product) && !id.Contains("KD_" + product))
            {
                cpresult = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_Combined_SQL(), id.Split('_')[1], product);
            }
            else {
                cpresult = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_Combined_SQL(), id, product);
            }

            if (cpresult.Count > 0)
            {
                // COMBINE_PREMIUM_WITH is a slash-separated list of coverages whose rates are
                // added to this one; for example "R1*2/R2" adds twice R1's rate plus R2's rate.
                var cmpwid = cpresult[0].COMBINE_PREMIUM_WITH.Trim();
                var rs = cmpwid.Split('/');
                if (rs.Length > 0)
                {
                    cmpwid = rs[0];
                }
                var rs_i = 0;
                while (rs_i < rs.Length)
                {
                    decimal cqn = 1;
                    // An entry "A||B" lists alternatives; the last one whose CONTROL_TYPE matches
                    // a benefit the insured selected is used. If none matches, the entry stays
                    // "A||B" and no row is found for it.
                    var multiplyValue = cmpwid.Split(new string[] { "||" }, StringSplitOptions.None);
                    if (multiplyValue.Length > 1)
                    {
                        for(int i = 0; i < multiplyValue.Length; i++)
                        {
                            var temp = multiplyValue[i];
                            var childrec = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_cov_id_sql(),product, ri, product, product, ri, ri, issueage, cov_rid, temp).ToList();
                            if (childrec.Count() > 0 && policy.BenefitInfoForInsured.Where(b => b.ProductId == childrec[0].CONTROL_TYPE).FirstOrDefault() != null)
                            {
                                cmpwid = temp;
                            }
                        }
                    }

                    // A "*n" suffix sets a multiplier, e.g. "R1*0.5" rates R1 and halves its
                    // amount; without it the multiplier stays 1.
                    if (cmpwid.Contains("*"))
                    {
                        var CombineprMW = cmpwid;
                        cmpwid = CombineprMW.Split('*')[0];
                        cqn = Convert.ToDecimal(CombineprMW.Split('*')[1]);
                    }
                    cov_id = SelectCovID(ri, cmpwid);
                    var pcompComb = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_cov_id_sql(),product, ri, product, product, ri, ri, issueage, cov_rid, cov_id).ToList();
                    // Both branches advance rs_i, so the loop visits each entry once and ends
                    // after the last one.
                    if (pcompComb.Count == 0)
                    {
                        rs_i++;
                        if (rs_i < rs.Length)
                        {
                            cmpwid = rs[rs_i];
                        }
                    }
                    else
                    {
                        // The sex filter is rebuilt for each combined coverage from its own
                        // sex-code setting, discarding filters added for the main coverage.
                        if (_db.Execute<StringData>(Queries.SEX_CODE_SQL(), cov_id, ri).ToList().Count > 0)
                        {
                            sql = " and sex_code = '" + gender?.Replace("'", "''") + "' ";
                        }
                        else
                        {
                            sql = "";
                        }
                        //fetch GUID
                        var rateRows = _db.Execute<StringData>(Queries.SEGT_ID_SQL(), cov_id, 1);
                        if (rateRows.Count > 0)
                        {
                            segId = rateRows[0].data;
                        }

                        rateRows = _db.Execute<StringData>(Queries.SEGT_ID_SQL(), cov_id, SUBSTITUTION_SEGMENT_ID);
                        if (rateRows.Count > 0)
                        {
                            kdseg = rateRows[0].data;
                        }

                        rateRows = _db.Execute<StringData>(Queries.Substitution_SEGT_ID_SQL(), cov_id, ri, 1);
                        if (rateRows.Count > 0)
                        {
                            segId = rateRows[0].data;
                        }

                        // If neither segment lookup found a row and segId is still empty, the
                        // coverage id itself is used as the segment. A segId left from an earlier
                        // coverage is kept instead.
                        if (segId == "")
                        {
                            segId = cmpwid;
                        }
                        var pcomp = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_Option2_SQL(false), cmpwid, product, ri);
                        if (pcomp.Count > 0)
                        {
                            // The combined coverage counts only if it attaches to the same person.
                            // IN, IS or I2 qualify for insured ids, and IS or I2 for spouse ids.
                            // IN also qualifies for a spouse id when the product has no category
                            // copy riders. Any K or CH attachment always qualifies.
                            if (((pcomp[0].ATTACH_TO == "IN") || (pcomp[0].ATTACH_TO == "IS") || (pcomp[0].ATTACH_TO == "I2")) && !id.Contains("_spouse") || (((pcomp[0].ATTACH_TO == "IS") || (pcomp[0].ATTACH_TO == "I2")) && id.Contains("_spouse") || ((pcomp[0].ATTACH_TO == "IN") && id.Contains("_spouse") && (GetCategoryCopyRidersByProductCode(product).ToArray().Count() == 0) || (pcomp[0].ATTACH_TO.StartsWith("K") || (pcomp[0].ATTACH_TO.StartsWith("CH"))))))
                            {
                                unitamount = Convert.ToDecimal(pcomp[0].VALUE_OF_BEN_UNIT);
                                // The rated amount starts from the main value. It is then
                                // overridden by the add-value "coverage:amount" entry for this
                                // coverage, set to the web maximum for unit-type coverages outside
                                // PAAGERAT, or set to 1 for constant coverages. It is capped at
                                // the web maximum: a value of 30000 with a maximum of 25000 is
                                // rated at 25000.
                                int min_val = Convert.ToInt32(value);
                                if (benefit_add_value_amounts != null)
                                {
                                    string avcode = benefit_add_value_amounts[0].benefit_code_to_set.Split('/').ToList().FirstOrDefault(p1 => p1.StartsWith(cov_id + ":"));
                                    if (avcode.Length > 1)
                                    {
                                        min_val = Convert.ToInt32(avcode.Split(':')[1]);
                                    }
                                }

                                if (pcomp[0].VALUE_TYPE == "U" && !rt.Contains("PAAGERAT"))
                                {
                                    min_val = pcomp[0].MAX_ISSUE_AMT_WEB;
                                }

                                if (pcomp[0].VALUE_OF_BEN_UNIT == 1 && pcomp[0].COVERAGE_DESC.ToLower().Contains("constant"))
                                {
                                    min_val = 1;
                                }

                                if (min_val > pcomp[0].MAX_ISSUE_AMT_WEB)
                                {
                                    min_val = pcomp[0].MAX_ISSUE_AMT_WEB;
                                }

                                // When the web minimum equals the web maximum, the amount is fixed
                                // at that value whatever was entered.
                                if(pcomp[0].MIN_ISSUE_AMT_WEB == pcomp[0].MAX_ISSUE_AMT_WEB)
                                {
                                    min_val = pcomp[0].MAX_ISSUE_AMT_WEB;
                                }

                                // Life-line combined coverages always use the PAAGERAT table, even
                                // when the main coverage used another table.
                                var rt4 = rt;
                                rt4 = rt4.Contains("PAAGERAT") ? rt4 : "PAAGERAT";
                                if ((pcomp[0].UWCLS == "Y") && policy != null)
                                {
                                    // The smoker flag maps "Y" to "S"; outside PAAGERAT tables "N"
                                    // becomes "P".
                                    var sm = (id.Contains("_spouse")) ? policy.SmokerSpouse : policy.Smoker;
                                    if (sm == "Y")
                                    {
                                        sm = "S";
                                    }
                                    if (!rt.Contains("PAAGERAT") && sm == "N")
                                    {
                                        sm = "P";
                                    }
                                    sql = sql + " AND UWCLS = '" + sm?.Replace("'", "''") + "'";
                                }

                                string sqlstr = "";
                                // Life-line coverages use the life query with the band filter
                                // stripped of KR.; others use the state query. K and CH
                                // attachments are rated at age 1 and all others at ia.
                                if (pcomp_gwcmpaux.Where(p => p.COVERAGE_ID == cov_id && p.LINE_OF_BUS == "L").ToList().Count() > 0)
                                {
                                    if (jsql != "")
                                    {
                                        sql += jsql.Replace("KR.", "");
                                    }
                                    sqlstr = Queries.Quote_OptionLife_SQL(rt4, sql.Replace("sex_code", "sex"));
                                    rateRows = _db.Execute<StringData>(sqlstr, min_val, unitamount, segId, (pcomp[0].ATTACH_TO.StartsWith("K") || pcomp[0].ATTACH_TO.StartsWith("CH")) ? 1 : ia);
                                }
                                else
                                {
                                    rateRows = _db.Execute<StringData>(Queries.Quote_Option5_SQL(rt, sql), min_val, unitamount, segId, ri, (pcomp[0].ATTACH_TO.StartsWith("K") || pcomp[0].ATTACH_TO.StartsWith("CH")) ? 1 : ia);
                                }
                                
                                if (rateRows.Count > 0)
                                {
                                    decimal amt = 0;
                                    // Each combined amount is rate × re-rate modifier × "*n"
                                    // multiplier × variance multiplier; it is added to the factor
                                    // and recorded in childBenefits under its combine id.
                                    amt = Convert.ToDecimal(rateRows[0].data) * GetModifierReRate(segId, kdseg, rt, ri, (pcomp[0].ATTACH_TO.StartsWith("K") || pcomp[0].ATTACH_TO.StartsWith("CH")) ? 1 : ia, 0);
                                    amt *= cqn;
                                    amt *= var_amt;
                                    factor += amt;
                                    UpdateChildBenefits(id, childBenefits, cmpwid, amt);
                                }
                            }
                        }
                        rs_i++;
                        if (rs_i < rs.Length)
                        {
                            cmpwid = rs[rs_i];
                        }
                    }
                }
            }
            // The product modifier applies to ProductIsBRIVOLIO products and to UDV17. cov_id here
            // holds the last id resolved in the combine loop when that loop ran.
            if (ProductIsBRIVOLIO(product) | product == "UDV17")
            {
                productModifier = GetModifierIdForProduct(cov_id, rt, sql, ri);
                factor *= productModifier;
            }

            // The payment-mode factor for pmtmode is read for every coverage but applied only to
            // non-modifier coverages.
            smpRate = GetFactor(pmtmode, cov_id, ri);

            // For a modifier coverage, the factor rounded to 3 places is stored on the policy and
            // the beneficiary flag is set. The result is the unrounded factor times baseamount:
            // 0.12345 with base 200 stores "0.123" and returns 24.69.
            if (IsModifier(cov_id))
            {
                var responseFactor = factor;
                if (id.Contains("_spouse"))
                {
                    policy.ROPFactorSP = Math.Round(factor, 3).ToString();
                    data.PolicyControl.SpouseBeneficiaries = "True";
                }
                else
                {
                    policy.ROPFactorIN = Math.Round(factor, 3).ToString();
                    data.PolicyControl.InsuredBeneficiaries = "True";
                }
                factor = responseFactor * baseamount;
            }
            else
            {
                factor *= smpRate;
            }

            // Outside BRIVOLIO, dependent-count coverages are multiplied by the count, so 3 dependents
            // triple the premium. Inside BRIVOLIO, val -1 leaves the premium unchanged, 0 zeroes it,
            // and any other value multiplies it.
            if (!ProductIsBRIVOLIO(product))
            {
                // An id containing DependentsNumber is multiplied by benefitAmount.
                if (id.Contains("DependentsNumber"))
                {
                    factor *= Convert.ToDecimal(benefitAmount);
                }

                // A dependent field named exactly "DependentsNumber" multiplies by its value; a
                // null value converts to 0 and zeroes the result.
                if (depfldid == "DependentsNumber")
                {
                    factor *= Convert.ToDecimal(Convert.ToInt32(depfldvalue));
                }
            }
            else
            {
                if (val == -1)
                {
                    factor *= 1;
                }
                else if (val == 0)
                {
                    factor = 0;
                }
                else
                {
                    factor *= val;
                }
            }

            return factor;
        }
    }
}
