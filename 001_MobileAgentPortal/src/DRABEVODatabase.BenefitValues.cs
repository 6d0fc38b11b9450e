/*
 * Turns benefit configuration records into the JSON question rows the portal renders, and looks up
 * fees, coverage IDs and key definitions from the database. GetValueForBenefitAsJson walks the
 * benefit records in order. Underwriting-class rows go into one list and each benefit's own rows
 * into another, and the underwriting rows are put in front at the end. The five key-definition
 * lookups resolve a segment ID the same way before their final query: SelectCovID, then a
 * benefits-segment lookup, then a state substitution lookup, and each step replaces the ID only
 * when it returns a row. The copy helpers round-trip objects through Json.NET.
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
		/// Deep copy by JSON round trip. Both serialize and deserialize use
		/// TypeNameHandling.Objects, so the $type names written for each element are read back and
		/// derived element types are restored. The empty list created first is replaced by the
		/// deserialized one.
		/// </summary>
		static List<T> MakeDeepCopyOfCollection <T>(object obj)
		{
			object savedObj = obj;
			List<T> returnedObj = new List<T>();
			JsonSerializerSettings settings = new JsonSerializerSettings
			{
				TypeNameHandling = TypeNameHandling.Objects // Keeps the reference where the object came from
			};
			string json = JsonConvert.SerializeObject(savedObj, settings);
			returnedObj = JsonConvert.DeserializeObject<List<T>>(json, settings);
			return returnedObj;
		}

		/// <summary>
		/// Same round trip for a single record. Deserialization is called without the settings, and
		/// the result is always typed as PCOMP_GWCMPAUX.
		/// </summary>
		static PCOMP_GWCMPAUX MakeDeepCopyOfItem(object obj)
		{
			object savedObj = obj;
			PCOMP_GWCMPAUX returnedObj = new PCOMP_GWCMPAUX();
			JsonSerializerSettings settings = new JsonSerializerSettings
			{
				TypeNameHandling = TypeNameHandling.Objects // Keeps the reference where the object came from
			};
			string json = JsonConvert.SerializeObject(savedObj, settings);
			returnedObj = JsonConvert.DeserializeObject<PCOMP_GWCMPAUX>(json);
			return returnedObj;
		}

		/// <summary>
		/// Inserts jo directly after the last row in ret that its display condition refers to. The
		/// condition is split on "||", and each part is matched against a row's question_value or
		/// val_to_trigger_display_condition. The highest matching index wins. Example: ret has A at
		/// 0, B at 2 and four rows, and the condition "A||B" gives index 2, so jo lands at 3. A jo
		/// with no display_condition key throws on ToString.
		/// </summary>
		static void PlaceProperPosition(List<JObject> ret, JObject jo)
		{
			int iIndex = -1;
			string[] words = jo["display_condition"].ToString().Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string word in words)
			{
				int i = ret.FindLastIndex(p => (string)p["question_value"] == word ||
					(string)p["val_to_trigger_display_condition"] == word);
				if (i > iIndex)
				{
					iIndex = i;
				}
			}
			// No match, or a match on the last row, appends jo.
			if (iIndex != -1 && iIndex + 1 < ret.Count())
			{
				ret.Insert(iIndex + 1, jo);
			}
			else
			{
				ret.Add(jo);
			}
		}

		/// <summary>
		/// Returns 0 when the coverage has no rate table or the rate query finds no row. Otherwise
		/// it converts the first row's data to decimal, which throws if that text is not numeric.
		/// </summary>
		public decimal GetFee(string cov_id, string state, int age)
		{
			string rate_table = GetRateTable(cov_id, "");
			if (rate_table == string.Empty) return 0;
			decimal fee = 0;
			// The query gets age + 1, so an age of 40 looks up 41.
			var dd_d = _db.Execute<StringData>(Queries.Quote_Option5_SQL_SegType(rate_table, ""), cov_id, "PR", state, age + 1).ToList();
			if (dd_d.Count > 0)
			{
				fee = Convert.ToDecimal(dd_d[0].data);
			}
			return fee;
		}

		/// <summary>
		/// Builds a colon-joined list of coverage IDs, with spaces turned into hyphens, for
		/// underwriting-class dropdown rows. For example, "AB 1" and "CD" give "AB-1:CD". Only BRIVOLIO
		/// products get a list; others get an empty string. Reads ben[0], so an empty list throws.
		/// </summary>
		string GetUWCLSParents(List<PCOMP_GWCMPAUX> ben)
		{
			string parents = "";
			if (!ProductIsBRIVOLIO(ben[0].PRODUCT_ID))
			{
				return "";
			}
			// UWCLS must be exactly "Y", while CONTROL_TYPE is compared case-insensitively.
			foreach (var b in ben.Where(w => w.UWCLS.Equals("Y") && w.CONTROL_TYPE.ToLower().Equals("dropdown")).ToList())
			{
				parents += b.COVERAGE_ID.Replace(" ", "-") + ":";
			}
			// Drops the trailing colon left by the loop.
			if(parents.Length > 0)
			{
				parents = parents.Substring(0, parents.Length - 1);
			}
			return parents;
		}

		/// <summary>
		/// Builds two lists. ret holds underwriting-class rows from the UW_CLASS_USE switch, and
		/// retFinal holds each benefit's own rows from the control-type switch. Benefit rows start
		/// from one template jo and get per-choice overrides, so a select or dropdown benefit
		/// expands into one row per choice. childbenefits is only passed on to GetBenefitAmount for
		/// label amounts.
		/// </summary>
		List<JObject> GetValueForBenefitAsJson(List<PCOMP_GWCMPAUX> ben, string state, int age, string rate_table, string paymentMode, PortalOutputPolicy policy, Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childbenefits = null) 
		{
			List<GroupData> groupedbenefits = new List<GroupData>();
			List<JObject> ret = new List<JObject>();
			List<JObject> retFinal = new List<JObject>();
			List<benefit_values> bv = new List<benefit_values>();
			List<benefit_add_value_amounts> lbavs = new List<benefit_add_value_amounts>();
			List<GWCEXPUAX> lgwcs = new List<GWCEXPUAX>();
			List<UWCLSFields> lUWCLS = new List<UWCLSFields>();
			string UWCLSParents = GetUWCLSParents(ben);
			try
			{
				foreach (PCOMP_GWCMPAUX benf in ben)
				{
					// Reset for each benefit so the previous benefit's lookups do not carry over.
					lgwcs.Clear();
					bv.Clear();
					JObject jo = new JObject();
					string ct = benf.CONTROL_TYPE?.Trim().ToLower();
					jo.Add("id", benf.COVERAGE_ID.Trim().Replace(' ', '-'));
					jo.Add("modalized", benf.MODALIZED.Trim());
					jo.Add("area_id", benf.AREA_ID.Trim());
					// Spouse coverages whose ID has no ':' get a suffix, so "AB 1" becomes
					// "AB-1_2spouse".
					if (benf.ATTACH_TO == "SP" && !benf.COVERAGE_ID.Contains(":"))
					{
						jo["id"] += "_2spouse";
					}
					jo.Add("attach_to", benf.ATTACH_TO);
					// Chooses the source of underwriting rows. "Lifepro" queries GWCEXPUAX by
					// coverage and "Config" queries UWCLSFields by product. Any other value adds
					// no rows.
					switch (benf.UW_CLASS_USE?.Trim())
					{
						case "Lifepro":
							lgwcs = _db.Execute<GWCEXPUAX>(Queries.GWCEXPUAX_SQL(), benf.COVERAGE_ID.Trim()).ToList();
							foreach (var lgwc in lgwcs)
							{
								var jo1 = new JObject();
								jo1.Add("id", "UWCLS_" + benf.COVERAGE_ID?.Trim().Replace(" ", "-"));
								jo1.Add("type", lgwc.CONTROL_TYPE.Trim());
								// UWCLS_DISP "Std/Standard" gives question_name "Std" and
								// display_name "Standard". A value with no slash uses the whole
								// text for both.
								jo1.Add("question_name", lgwc.UWCLS_DISP.Split('/')[0]);
								jo1.Add("display_name", lgwc.UWCLS_DISP.Split('/').Length > 1 ? lgwc.UWCLS_DISP.Split('/')[1] : lgwc.UWCLS_DISP.Split('/')[0]);
								jo1.Add("question_value", lgwc.UWCLS_CODE);
								jo1.Add("display_order", lgwc.IDX);
								jo1.Add("mandatory_flag", benf.MANDATORY_FLAG);
								jo1.Add("coverage_id", benf.COVERAGE_ID.Trim());
								// Underwriting rows carry amt -1 and benefit rows carry 0.
								jo1.Add("amt", -1);
								jo1.Add("uwcls_parents", UWCLSParents);
								jo1.Add("add_ben_value", benf.ADD_BEN_VALUE?.Trim());
								ret.Add(jo1);
							}
							break;
						case "Config":
							var q = Queries.UWCLSFields_SQL();
							lUWCLS = _db.Execute<UWCLSFields>(q, benf.PRODUCT_ID.Trim()).ToList();
							foreach (var lgwc in lUWCLS)
							{
								var jo1 = new JObject();
								jo1.Add("id", lgwc.id  + "_UWCLSField_" + benf.COVERAGE_ID?.Trim());
								jo1.Add("type", "UWCLSField_" + lgwc.control_type);
								jo1.Add("question_name", lgwc.display_name);
								jo1.Add("display_name", lgwc.uw_def_text);
								// A dropdown field with no default value starts at its min_value.
								if(lgwc.uw_def_value == null && lgwc.control_type == "dropdown")
								{
									jo1.Add("question_value", lgwc.min_value);
								}
								else
								{
									jo1.Add("question_value", lgwc.uw_def_value);
								}
								jo1.Add("display_order", lgwc.fieldval_order);
								jo1.Add("max_value", lgwc.max_value);
								jo1.Add("increment", lgwc.increment);
								jo1.Add("mandatory_flag", benf.MANDATORY_FLAG);
								jo1.Add("amt", -1);
								jo1.Add("validation_type", lgwc.validation_type);
								ret.Add(jo1);
							}
							break;
					}
					// For area rows the control type comes from AREA_ID_CONTROL, and ct is
					// switched too, so the later dispatch uses the area control.
					if (benf.AREA_ID == "Y")
					{
						ct = benf.AREA_ID_CONTROL?.Trim().ToLower();
						jo.Add("type", ct);
						jo.Add("question_name", benf.AREA_ID_DISPLAY?.Trim());
						jo.Add("display_name", benf.AREA_ID_DISPLAY?.Trim());
						jo.Add("question_value", "");
					}
					else
					{
						jo.Add("type", benf.CONTROL_TYPE);
						jo.Add("question_name", benf.DISPLAY_NAME);
						jo.Add("display_name", benf.DISPLAY_NAME);
						jo.Add("question_value", benf.MIN_ISSUE_AMT_WEB);
					}
					jo.Add("add_ben_value", benf.ADD_BEN_VALUE?.Trim());
					jo.Add("display_order", benf.DISPLAY_ORDER);
					jo.Add("mandatory_flag", benf.MANDATORY_FLAG);
					jo.Add("modifier", benf.IS_MODIFIER);
					jo.Add("kdef", benf.KDEF);
					jo.Add("kdefvariance", benf.KDEF_VARIANCE);
					jo.Add("uw_class_use", benf.UW_CLASS_USE?.Trim());
					jo.Add("DISPLAY_FOR_INSURED", benf.DISPLAY_FOR_INSURED);
					jo.Add("DISPLAY_FOR_SPOUSE", benf.DISPLAY_FOR_SPOUSE);
					jo.Add("amt", 0);
					// Config values are looked up for the given state first. If none are found,
					// the lookup is repeated with "@@" as the state.
					if (benf.INCREMENT_USE?.Trim()?.ToLower() == "config")
					{
						string queryCovIDStateAge = Queries.Benefit_Value_SQL();

						bv = _db.Execute<benefit_values>(queryCovIDStateAge, benf.COVERAGE_ID?.Trim(), state, age).ToList();
						if (bv.Count == 0)
						{
							bv = _db.Execute<benefit_values>(queryCovIDStateAge, benf.COVERAGE_ID?.Trim(), "@@", age).ToList();
						}
					}
					// Only the first '/' segment of the control type picks the switch case.
					string[] values = ct?.ToLower().Split('/');
					if (values.Length > 0)
					{
						ct = values[0];
					}
					// "dynamic/abc/dynamic_dropdown" makes ct "dropdown", the id "dynamic_" plus
					// the coverage, and adds dynamic "ABC".
					if (ct == "dynamic" && values.Length > 2)
					{
						ct = values[2].Replace("dynamic_", "");
						jo["id"] = "dynamic_" + benf.COVERAGE_ID?.Trim();
						jo.Add("dynamic", values[1].ToUpper());
						jo["type"] = ct;
					}
					
					switch (ct)
					{
						// A label row shows a computed amount. The segment starts from SEGT_ID_SQL
						// and is overridden by a substitution segment for the policy's issue state
						// when one exists.
						case "label":
						{
							string selectedCovID = benf.COVERAGE_ID.Trim(),
								   sub_seg_id = string.Empty;
							var rtbID = _db.Execute<StringData>(Queries.SEGT_ID_SQL(), selectedCovID, 1).ToList();
							if (rtbID.Count > 0)
							{
								sub_seg_id = rtbID[0].data;
							}
							string sql = Queries.Substitution_SEGT_ID_SQL();
							rtbID = _db.Execute<StringData>(sql, selectedCovID, policy.PolicyControl.IssueState, SUBSTITUTION_SEGMENT_ID).ToList();
							if (rtbID.Count > 0)
							{
								sub_seg_id = rtbID[0].data;
							}

							decimal amt = 0.0M;
							// The "Label/" check is case-sensitive. Such controls skip the amount
							// and become a plain "Label" row. Modalized benefits are priced in
							// paymentMode and the rest in "A".
							if (!benf.CONTROL_TYPE.Contains("Label/"))
							{
								if (benf.MODALIZED == "Y")
								{
									amt = GetBenefitAmount(sub_seg_id, string.Empty, paymentMode, benf.PRODUCT_ID, policy, null, 0, null, string.Empty, string.Empty, string.Empty, 0.0M, null, childbenefits, "{}");
								}
								else
								{
									amt = GetBenefitAmount(sub_seg_id, string.Empty, "A", benf.PRODUCT_ID, policy, null, 0, null, string.Empty, string.Empty, string.Empty, 0.0M, null, childbenefits, "{}");
								}
							}
							var jo1 = JObject.FromObject(jo);
							jo1["modalized"] = benf.MODALIZED;
							// A zero amount gives an empty value rather than "0".
							jo1["question_value"] = amt != 0.0M ? amt.ToString() : string.Empty;
							if (benf.CONTROL_TYPE.Contains("Label/"))
							{
								jo1["type"] = "Label";
							}
							retFinal.Add(jo1);
							break;
						}
						// With config increments, one row is built per benefit value. Otherwise
						// one row is built per step from minimum to maximum.
						case "select":
							if (benf.INCREMENT_USE.Trim().ToLower() == "config")
							{
								foreach (benefit_values b in bv)
								{
									var jo1 = JObject.FromObject(jo);
									jo1["question_value"] = b.value;
									jo1["display_name"] = b.value;
									retFinal.Add(jo1);
								}
							}
							else
							{
								int i = 0;
								int _issue_mim_amt = benf.MIN_ISSUE_AMT_WEB;
								int _issue_max_amt = benf.MAX_ISSUE_AMT_WEB;
								var base_val_unit = 1;
								// For unit-valued benefits the bounds are scaled to money, and
								// question_value is divided back to units. Example: min 1, max 3,
								// unit 5000 gives displays 5000, 10000 and 15000 with values 1, 2
								// and 3. For other types, min 10000, max 30000, unit 10000 gives
								// the values 10000, 20000 and 30000 unchanged.
								if (benf.VALUE_TYPE.Trim().ToCharArray()[0] == 'U')
								{
									base_val_unit = (int)benf.VALUE_OF_BEN_UNIT;
									_issue_mim_amt = _issue_mim_amt * base_val_unit;
									_issue_max_amt = _issue_max_amt * base_val_unit;
								}
								// The step is VALUE_OF_BEN_UNIT. If it is 0 or negative, no
								// choices are built.
								for (i = _issue_mim_amt; (int)benf.VALUE_OF_BEN_UNIT > 0 && i <= _issue_max_amt; i += (int)benf.VALUE_OF_BEN_UNIT)
								{
									var jo1 = JObject.FromObject(jo);
									jo1["question_value"] = i / base_val_unit;
									jo1["display_name"] = i;
									retFinal.Add(jo1);
								}
							}
							break;
						// DISPLAY_NAME decides the branch. A second segment other than
						// "triggerCondDDL" gives one group header row and possibly a dependent
						// row. "triggerCondDDL" gives range rows tagged as triggers, and no slash
						// gives a plain range.
						case "group":
							string grp = "";
							if (benf.DISPLAY_NAME.Split('/').Length > 1 && benf.DISPLAY_NAME.Split('/')[1] != "triggerCondDDL")
							{
								grp = benf.DISPLAY_NAME.Split('/')[0];
								grp = grp.Replace(" ", string.Empty) ?? "";
								var jo1 = JObject.FromObject(jo);
								// values[1] is read here, so this branch needs a control type with
								// at least two '/' segments.
								jo1["type"] = "group/" + values[1];
								jo1["question_value"] = benf.COVERAGE_ID.Trim();
								jo1["question_name"] = benf.DISPLAY_NAME.Split('/')[0];
								jo1["display_name"] = benf.DISPLAY_NAME.Split('/')[1];
								jo1["attach_to"] = benf.ATTACH_TO;
								// The group id is the first DISPLAY_NAME segment without spaces
								// plus PRODUCT_ID, so "My Group/Pick" with product "XY" gives
								// "MyGroupXY". ALGAP always uses "RecurrenceALGAP".
								if(benf.PRODUCT_ID != null && benf.PRODUCT_ID.ToString().Length > 0){
									if(benf.PRODUCT_ID == "ALGAP"){
										grp = "RecurrenceALGAP";
									}else{
										grp += benf.PRODUCT_ID;
									}
								}
								jo1["id"] = grp;
								if (values[1] == "staticdropdown")
								{
									jo1["type"] = values[1];
								}
								retFinal.Add(jo1);

								// A dependent row is added once per group id, and only when the
								// control type has a third segment. It is serialized from the raw
								// benefit record rather than jo, so its fields keep the record's
								// property names.
								if (values.Length > 2 && retFinal.FindIndex(p => ((string)p["id"]).Contains(grp + "_")) < 0)
								{
									jo1 = JObject.FromObject(benf);
									jo1["type"] = "group/" + values[1];
									jo1.Add("id", grp + "_DEPFLD");
									jo1.Add("isDependent", "true");

									// A third DISPLAY_NAME segment becomes the dependent field's
									// label.
									if (benf.DISPLAY_NAME.Split('/').Length > 2)
									{
										jo1["question_name"] = benf.DISPLAY_NAME.Split('/')[2];
										jo1["display_name"] = benf.DISPLAY_NAME.Split('/')[2];
									}

									retFinal.Add(jo1);
								}
							}
							else if (benf.DISPLAY_NAME.Split('/').Length > 1 && benf.DISPLAY_NAME.Split('/')[1] == "triggerCondDDL")
							{
								int i = 0;
								int _issue_min_amt = benf.MIN_ISSUE_AMT_WEB;
								int _issue_max_amt = benf.MAX_ISSUE_AMT_WEB;
								var base_val_unit = 1;
								if (benf.VALUE_TYPE.Trim().ToCharArray()[0] == 'U')
								{
									base_val_unit = (int)benf.VALUE_OF_BEN_UNIT;
									_issue_min_amt = _issue_min_amt * base_val_unit;
									_issue_max_amt = _issue_max_amt * base_val_unit;
								}
								for (i = _issue_min_amt; i <= _issue_max_amt; i += (int)benf.VALUE_OF_BEN_UNIT)
								{
									var jo1 = JObject.FromObject(jo);
									jo1["question_value"] = i / base_val_unit;
									jo1["display_name"] = i;
									jo1["question_name"] = benf.DISPLAY_NAME.Split('/')[0];
									// Each trigger row carries the untrimmed COVERAGE_ID in
									// val_to_trigger_display_condition. PlaceProperPosition
									// matches display conditions against this field.
									jo1["val_to_trigger_display_condition"] = benf.COVERAGE_ID;
									retFinal.Add(jo1);
								}
							}
							else
							{
								int i = 0;
								int _issue_mim_amt = benf.MIN_ISSUE_AMT_WEB;
								int _issue_max_amt = benf.MAX_ISSUE_AMT_WEB;
								var base_val_unit = 1;
								if (benf.VALUE_TYPE.Trim().ToCharArray()[0] == 'U')
								{
									base_val_unit = (int)benf.VALUE_OF_BEN_UNIT;
									_issue_mim_amt = _issue_mim_amt * base_val_unit;
									_issue_max_amt = _issue_max_amt * base_val_unit;
								}
								for (i = _issue_mim_amt; i <= _issue_max_amt; i += (int)benf.VALUE_OF_BEN_UNIT)
								{
									var jo1 = JObject.FromObject(jo);
									jo1["question_value"] = i / base_val_unit;
									jo1["display_name"] = i;
									retFinal.Add(jo1);
								}
							}
							break;
						// Config dropdowns expand into staticdropdown rows. The display text falls
						// back to the value when display is null or empty.
						case "dropdown":
							if (benf.INCREMENT_USE.Trim().ToLower() == "config")
							{
								foreach (benefit_values b in bv)
								{
									var jo1 = JObject.FromObject(jo);
									jo1["question_value"] = b.value;
									jo1["display_name"] = b.display?.ToString().Length > 0 ? b.display : b.value.ToString();
									jo1["type"] = "staticdropdown";
									// The first amount record for the display text sets
									// add_ben_value on that row.
									if (benf.ADD_BEN_VALUE?.Trim().ToLower() == "config")
									{
										lbavs = GetBenefitValueAmounts(benf.COVERAGE_ID.Trim(), b.display?.ToString().Length > 0 ? b.display : b.value.ToString()).ToList();
										if(lbavs.Count() > 0)
										{
											jo1["add_ben_value"] = lbavs?[0].benefit_code_to_set;
										}
									}
									retFinal.Add(jo1);
								}

							}
							else
							{
								// Non-config dropdowns stay one row and carry max and increment as
								// strings for the client to build choices.
								jo["max_value"] = benf.MAX_ISSUE_AMT_WEB.ToString();
								jo.Add("increment", benf.VALUE_OF_BEN_UNIT.ToString());
								retFinal.Add(jo);
							}
							break;
						default:
							retFinal.Add(jo);
							break;
					}
				}
			// Underwriting rows go before all benefit rows, keeping their own order.
			retFinal.InsertRange(0, ret);
			return retFinal;

			}
			catch (System.Exception)
			{
				return retFinal;
			}
		}

		/// <summary>
		/// The query takes the product and state twice, in the order prod, state, prod, state. It
		/// returns the first row's data, or prod itself when nothing is found.
		/// </summary>
		public string SelectCovID(string state, string prod)
		{
			string selectCovID = prod;
			object[] objArray = new object[4];
			objArray[0] = prod;
			objArray[1] = state;
			objArray[2] = prod;
			objArray[3] = state;
			string str = Queries.SelectCoverageId_SQL();
			var covID = _db.Execute<StringData>(str, objArray).ToList();
			if (covID.Count > 0)
			{
				selectCovID = covID[0].data;
			}
			return selectCovID;
		}


		/// <summary>
		/// Resolves the segment ID in three steps, then reads key definitions for it. A step with
		/// no result keeps the previous ID, so an unmatched coverage is queried by its own ID.
		/// </summary>
		List<KeyDefinitions> GetKeyDefs(string state, string cov_id)
		{
			string segId = SelectCovID(state, cov_id);
			var ben1 = _db.Execute<StringData>(Queries.GetSegmentIdFromBenefitsSegment_SQL(), segId).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			string sql = Queries.GetSegmentIdFromSubstitutionSegment_SQL();
			ben1 = _db.Execute<StringData>(sql, segId, state).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			List<KeyDefinitions> keys = _db.Execute<KeyDefinitions>(Queries.GetKeyDefinitionsForCoverage_SQL(), segId).ToList();
			return keys;
		}

		/// <summary>
		/// Uses the same segment resolution as GetKeyDefs with a different final query.
		/// </summary>
		public List<KeyDefinitions> Get_KD_KEYS_ForCoverage(string state, string cov_id)
		{
			string segId = SelectCovID(state, cov_id);
			var ben1 = _db.Execute<StringData>(Queries.GetSegmentIdFromBenefitsSegment_SQL(), segId).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			string sql = Queries.GetSegmentIdFromSubstitutionSegment_SQL();
			ben1 = _db.Execute<StringData>(sql, segId, state).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			List<KeyDefinitions> keys = _db.Execute<KeyDefinitions>(Queries.Get_KD_KEYS_ForCoverage_SQL(), segId).ToList();
			return keys;
		}


		/// <summary>
		/// Uses the same segment resolution, and the final query also filters by question.
		/// </summary>
		List<KeyDefinitions> GetKeyDefinitionsForCoveragePerQuestion(string state, string cov_id, string question)
		{
			string segId = SelectCovID(state, cov_id);
			var ben1 = _db.Execute<StringData>(Queries.GetSegmentIdFromBenefitsSegment_SQL(), segId).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			string sql = Queries.GetSegmentIdFromSubstitutionSegment_SQL();
			ben1 = _db.Execute<StringData>(sql, segId, state).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			List<KeyDefinitions> keys = _db.Execute<KeyDefinitions>(Queries.GetKeyDefinitionsForCoveragePerQuestion_SQL(), segId, question).ToList();
			return keys;
		}

		/// <summary>
		/// Uses the same segment resolution with the coverage-ID key definition query.
		/// </summary>
		public List<KeyDefinitions> GetKeyDefinitionsForCoverageId(string state, string cov_id)
		{
			string segId = SelectCovID(state, cov_id);
			var ben1 = _db.Execute<StringData>(Queries.GetSegmentIdFromBenefitsSegment_SQL(), segId).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			string sql = Queries.GetSegmentIdFromSubstitutionSegment_SQL();
			ben1 = _db.Execute<StringData>(sql, segId, state).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			List<KeyDefinitions> keys = _db.Execute<KeyDefinitions>(Queries.GetKeyDefinitionsForCoverageId(), segId).ToList();
			return keys;
		}

		/// <summary>
		/// Uses the same segment resolution, but the rows are mapped to KeyDefinitionsView.
		/// </summary>
		public List<DRABEVOModel.KeyDefinitionsView> GetKeyDefinitionsForCoverageId2(string state, string cov_id)
		{
			string segId = SelectCovID(state, cov_id);
			var ben1 = _db.Execute<StringData>(Queries.GetSegmentIdFromBenefitsSegment_SQL(), segId).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			string sql = Queries.GetSegmentIdFromSubstitutionSegment_SQL();
			ben1 = _db.Execute<StringData>(sql, segId, state).ToList();
			if (ben1.Count > 0)
			{
				segId = ben1[0].data;
			}
			List<DRABEVOModel.KeyDefinitionsView> keys = _db.Execute<DRABEVOModel.KeyDefinitionsView>(Queries.GetKeyDefinitionsForCoverageId2(), segId).ToList();

			return keys;
		}

		public IEnumerable<categories> GetCategories()
		{
			// ToList runs inside the lock, so the query finishes before locker is released and no
			// lazy enumeration escapes it.
			lock (locker)
			{
				return (from i in _db.Execute<categories>("SELECT * FROM [categories]")
						select i).ToList();
			}
		}
	}
}
