using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileAgentPortal
{
    public partial class DRABEVODatabase
    {
		/// <summary>
        /// Gets the re rate area identifier.
        /// </summary>
        /// <returns>The re rate area identifier.</returns>
        /// <param name="kdSegID">Kd seg I.</param>
        /// <param name="segID">Seg I.</param>
        /// <param name="VarianceID">Variance I.</param>
		private string GetReRateAreaID(string kdSegID, string segID, string VarianceID)
		{
			string reRateAreaID = null;
			string sql = Queries.VarianceRateSQL();
			// When there is no row, this returns null, unlike the other lookups here, which return
			// "".
			List<StringData> b = _db.Execute<StringData>(sql, kdSegID, segID, VarianceID).ToList();
			if (b.Count > 0)
			{
				reRateAreaID = b[0].data;
			}

			return reRateAreaID;
		}

		/// <summary>
        /// Hases the state approval.
        /// </summary>
        /// <returns><c>true</c>, if state approval was hased, <c>false</c> otherwise.</returns>
        /// <param name="kdseg">Kdseg.</param>
        /// <param name="modifierSegID">Modifier seg I.</param>
        /// <param name="state">State.</param>
        /// <param name="VarianceID">Variance I.</param>
		private bool hasStateApproval(string kdseg, string modifierSegID, string state, out string VarianceID)
		{
			string sql = Queries.StateApprovalSQL();
			VarianceID = "";

			// Only the first approval row's variance id is returned. VarianceID is "" whenever no
			// approval is found.
			List<StringData> result = _db.Execute<StringData>(sql, kdseg, modifierSegID, state).ToList();
			if (result.Count > 0)
			{
				VarianceID = result[0].data;
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
        /// Hases the state approval.
        /// </summary>
        /// <returns>The state approval.</returns>
        /// <param name="kdseg">Kdseg.</param>
        /// <param name="modifierSegID">Modifier seg I.</param>
        /// <param name="state">State.</param>
		private List<StringData> hasStateApproval(string kdseg, string modifierSegID, string state)
		{
			string sql = Queries.StateApprovalSQL();
			return _db.Execute<StringData>(sql, kdseg, modifierSegID, state).ToList();
		}

		/// <summary>
        /// Subs the control needed and off.
        /// </summary>
        /// <returns><c>true</c>, if control needed and off was subed, <c>false</c> otherwise.</returns>
        /// <param name="AffectRates">Affect rates.</param>
        /// <param name="HasDefault">Has default.</param>
        /// <param name="CurrentKDKey">Current KD key.</param>
        /// <param name="SubCtrl">Sub control.</param>
        /// <param name="SubCtrlState">Sub control state.</param>
		private bool SubCtrlNeededAndOff(string AffectRates, string HasDefault, string CurrentKDKey, string SubCtrl, string SubCtrlState)
		{
			// AffectRates is compared case-sensitively here, while HasDefault and SubCtrlState are
			// lower-cased first. A null HasDefault, SubCtrlState or SubCtrl throws.
			if (AffectRates == "N")
			{
				return false;
			}

			if (HasDefault.ToLower() == "y")
			{
				return false;
			}

			if (SubCtrlState.ToLower() == "on")
			{
				return false;
			}

			// This is a substring test, so a key contained inside a longer key in SubCtrl also
			// matches. The earlier checks run first, so rates that are unaffected, a default, or a
			// control already "on" all return false before it.
			if (SubCtrl.Contains(CurrentKDKey))
			{
				return true;
			}

			return false;
		}
		/// <summary>
        /// Products the is BRIVOLIO.
        /// </summary>
        /// <returns><c>true</c>, if is BRIVOLIO was producted, <c>false</c> otherwise.</returns>
        /// <param name="productCodeValidate">Product code validate.</param>
		public bool ProductIsBRIVOLIO(string productCodeValidate)
		{
			// The matching uses Contains, so a code that embeds any of these family prefixes
			// anywhere counts as BRIVOLIO. A null code throws.
			if (productCodeValidate.Contains("UCSFA") || productCodeValidate.Contains("UCSFB") || productCodeValidate.Contains("UCSFC") || productCodeValidate.Contains("UCSFD"))
			{
				return true;
			}

			if (productCodeValidate.Contains("UCSIA") || productCodeValidate.Contains("UCSIB") || productCodeValidate.Contains("UCSIC") || productCodeValidate.Contains("UCSID"))
			{
				return true;
			}

			if (productCodeValidate.Contains("UCRIA") || productCodeValidate.Contains("UCRIB") || productCodeValidate.Contains("UCRIC") || productCodeValidate.Contains("UCRID"))
			{
				return true;
			}

			if (productCodeValidate.Contains("UCRFA") || productCodeValidate.Contains("UCRFB") || productCodeValidate.Contains("UCRFC") || productCodeValidate.Contains("UCRFD"))
			{
				return true;
			}

			if (productCodeValidate.Contains("UHCIA") || productCodeValidate.Contains("UHCIB") || productCodeValidate.Contains("UHCIC") || productCodeValidate.Contains("UHCID") || productCodeValidate.Contains("UHCIE") || productCodeValidate.Contains("UHCIF"))
			{
				return true;
			}

			if (productCodeValidate.Contains("USTNH"))
			{
				return true;
			}

			if (productCodeValidate.Contains("UNCAN"))
			{
				return true;
			}

			return false;
		}
		/// <summary>
        /// Gets the modifier segment.
        /// </summary>
        /// <returns>The modifier segment.</returns>
        /// <param name="product_id">Product identifier.</param>
		private string GetModifierSegment(string product_id)
		{
			string sql = Queries.AdditionalModifier();

			string Modifier_Seg_ID_To_Query = null;
			List<StringData> modifierList = _db.Execute<StringData>(sql, product_id).ToList();

			if (modifierList.Count > 0)
			{
				Modifier_Seg_ID_To_Query = modifierList[0].data;
				if (Modifier_Seg_ID_To_Query != null && Modifier_Seg_ID_To_Query.Length > 0)
				{
					// A leading "Y" flag is stripped so that only the segment id remains. For
					// example, "Y 1234" becomes "1234". An empty or null value is returned as is.
					if (Modifier_Seg_ID_To_Query.StartsWith("Y"))
					{
						Modifier_Seg_ID_To_Query = Modifier_Seg_ID_To_Query.Substring(1, Modifier_Seg_ID_To_Query.Length - 1).Trim();
					}
				}
			}

			return Modifier_Seg_ID_To_Query;
		}
		/// <summary>
        /// Gets the modifier identifier for product.
        /// </summary>
        /// <returns>The modifier identifier for product.</returns>
        /// <param name="product_id">Product identifier.</param>
        /// <param name="rate_table">Rate table.</param>
        /// <param name="filter">Filter.</param>
        /// <param name="state">State.</param>
		private decimal GetModifierIdForProduct(string product_id, string rate_table, string filter, string state)
		{
			//look in pcomp to see if has modifer
			string ModifierSegIDToQuery = "";
			// The default of 1 makes this a neutral multiplier when the product has no modifier or
			// the modifier segment comes back empty.
			decimal returnValue = 1;
			string sql = Queries.AdditionalModifier();
			List<StringData> modifierList = _db.Execute<StringData>(sql, product_id).ToList();

			if (modifierList.Count > 0)
			{
				ModifierSegIDToQuery = GetModifierSegment(product_id);

				//if yes, see if we have a value for that modifier
				if (ModifierSegIDToQuery != null && ModifierSegIDToQuery.Length > 0)
				{
					//if there is a modifier id query against the Variance_Table and return it
					returnValue = GetRateForModifer(ModifierSegIDToQuery, rate_table, filter, state, 1);
				}
			}
			return returnValue;
		}
		
		/// <summary>
        /// Gets the rate for modifer.
        /// </summary>
        /// <returns>The rate for modifer.</returns>
        /// <param name="SegmentIdForModifier">Segment identifier for modifier.</param>
        /// <param name="rate_table">Rate table.</param>
        /// <param name="filter">Filter.</param>
        /// <param name="state">State.</param>
        /// <param name="seq">Seq.</param>
        /// <param name="zip">Zip.</param>
		private decimal GetRateForModifer(string SegmentIdForModifier, string rate_table, string filter, string state, int seq, int zip = 0)
		{
			decimal returnValue = 1;
			string variance_sql = "";
			List<StringData> variance_return = null;
			
			if (zip == 0)
			{
				variance_sql = Queries.Quote_Option5_SQL_SegType(rate_table, filter);//	MF	Modifiers
				variance_return = _db.Execute<StringData>(variance_sql, SegmentIdForModifier, "MF", state, seq).ToList();
			}
			else
			{
				variance_sql = Queries.Quote_Option5_SQL_SegType_AreaID(rate_table, filter);//	MF	Modifiers
				variance_return = _db.Execute<StringData>(variance_sql, SegmentIdForModifier, "MF", state, zip, seq).ToList();
			}
			
			if (variance_return.Count > 0)
			{
				// Convert.ToDecimal throws on non-numeric text, so a bad rate row aborts the quote
				// rather than defaulting.
				returnValue = Convert.ToDecimal(variance_return[0].data);
			}
			else
			{
				// When the direct lookup finds nothing, the area is widened through GetAreaRange
				// and the area statement is run with the widened area.
				zip = GetAreaRange(Convert.ToInt32(zip), SegmentIdForModifier, state, seq, "", rate_table, true);
				variance_sql = Queries.Quote_Option5_SQL_SegType_AreaID(rate_table, filter);//	MF	Modifiers
				variance_return = _db.Execute<StringData>(variance_sql, SegmentIdForModifier, "MF", state, zip, seq).ToList();
			}

			// The result stays at 1 when neither lookup finds a row, so a missing modifier leaves
			// the rate unchanged. For example, a base of 120 times 1 is still 120.
			if (variance_return.Count > 0)
			{
				returnValue = Convert.ToDecimal(variance_return[0].data);
			}
			return returnValue;
		}

		/// <summary>
        /// Gets the prod identifier by add ben.
        /// </summary>
        /// <returns>The prod identifier by add ben.</returns>
        /// <param name="prodid">Prodid.</param>
        /// <param name="product">Product.</param>
        /// <param name="state">State.</param>
		public string GetProdIdByAddBen(string prodid, string product, string state)
		{
			string Prod_Id = "";
			List<PCOMP_GWCMPAUX> result = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_addbenvalue_SQL(), prodid, product, state).ToList();
			if (result.Count > 0)
			{
				Prod_Id = result[0].COVERAGE_ID;
			}
			return Prod_Id;
		}

		/// <summary>
        /// Updates the child benefits.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="childBenefits">Child benefits.</param>
        /// <param name="childId">Child identifier.</param>
        /// <param name="sd4">Sd4.</param>
		private static void UpdateChildBenefits(string id, Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childBenefits, string childId, List<StringData> sd4)
		{
			if (childBenefits != null)
			{
				// A fresh list is used when the parent has no entry yet. An existing list is
				// changed in place, and the same instance is stored back.
				List<PortalOutputPolicyBenefitInfoBenefit> children = new List<PortalOutputPolicyBenefitInfoBenefit>();
				if (childBenefits.ContainsKey(id))
				{
					children = childBenefits[id];
				}
				// Any earlier entry for this child is removed first, so each parent holds at most
				// one benefit per child id and repeated updates replace rather than duplicate.
				children.RemoveAll(w => w.ProductId == childId);
				PortalOutputPolicyBenefitInfoBenefit child = new PortalOutputPolicyBenefitInfoBenefit();
				// Only the first row of sd4 is used. An empty list throws here, after the old
				// entry has already been removed.
				child.AnnualPremium = Convert.ToDecimal(sd4[0].data);
				child.ProductId = childId;
				child.ParentProductId = id;
				children.Add(child);
				childBenefits[id] = children;
			}
		}
		/// <summary>
        /// Updates the child benefits.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="childBenefits">Child benefits.</param>
        /// <param name="childId">Child identifier.</param>
        /// <param name="amt">Amt.</param>
		private static void UpdateChildBenefits(string id, Dictionary<string, List<PortalOutputPolicyBenefitInfoBenefit>> childBenefits, string childId, decimal amt)
		{
			if (childBenefits != null)
			{
				List<PortalOutputPolicyBenefitInfoBenefit> children = new List<PortalOutputPolicyBenefitInfoBenefit>();
				if (childBenefits.ContainsKey(id))
				{
					children = childBenefits[id];
				}
				children.RemoveAll(w => w.ProductId == childId);
				PortalOutputPolicyBenefitInfoBenefit child = new PortalOutputPolicyBenefitInfoBenefit();
				// This overload does not set ParentProductId, unlike the StringData overload
				// above.
				child.AnnualPremium = amt;
				child.ProductId = childId;
				children.Add(child);
				childBenefits[id] = children;
			}
		}
		/// <summary>
        /// Gets the key desc.
        /// </summary>
        /// <returns>The key desc.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="descnum">Descnum.</param>
		public string GetKeyDesc(string id, int descnum)
		{
			string KEY_DESC = "";
			List<StringData> key_data_desc = _db.Execute<StringData>(Queries.KEY_DEF_DESC(), id, descnum).ToList();
			if (key_data_desc.Count > 0)
			{
				KEY_DESC = key_data_desc[0].data; 
			}
			return KEY_DESC;
		}

		/// <summary>
        /// Determines whether this instance is modifier the specified cov_id.
        /// </summary>
        /// <returns><c>true</c> if this instance is modifier the specified cov_id; otherwise, <c>false</c>.</returns>
        /// <param name="cov_id">Cov identifier.</param>
		public bool IsModifier(string cov_id)
		{
			// rtrim on the stored COVERAGE_ID lets padded column values match an untrimmed cov_id.
			if (_db.Execute<StringData>("SELECT is_modifier as data FROM PCOMP_GWCMPAUX WHERE rtrim(COVERAGE_ID) = ? and is_modifier = 'Y' ", cov_id).ToList().Count > 0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
        /// Needses the replace.
        /// </summary>
        /// <returns><c>true</c>, if replace was needsed, <c>false</c> otherwise.</returns>
        /// <param name="product_id">Product identifier.</param>
        /// <param name="cov_id">Cov identifier.</param>
		public bool NeedsReplace(string product_id, string cov_id)
		{
			// The trailing % turns this into a LIKE prefix match, so any control_type starting
			// with "Replace " and the coverage id matches. Wildcard characters inside cov_id also
			// take part in the match.
			string param = "Replace " + cov_id + "%";
			if (_db.Execute<StringData>("SELECT control_type as data FROM PCOMP_GWCMPAUX WHERE product_id = ? and control_type like ? ", product_id, param).ToList().Count > 0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
        /// Gets the needs replace text.
        /// </summary>
        /// <returns>The needs replace text.</returns>
        /// <param name="product_id">Product identifier.</param>
        /// <param name="cov_id">Cov identifier.</param>
		public List<PCOMP_GWCMPAUX> GetNeedsReplaceText(string product_id, string cov_id)
		{
			string param = "Replace " + cov_id + "%";
			return _db.Execute<PCOMP_GWCMPAUX>("SELECT * FROM PCOMP_GWCMPAUX WHERE product_id = ? and control_type like ?  ", product_id, param).ToList();
		}
		/// <summary>
        /// Hases the replace logic.
        /// </summary>
        /// <returns><c>true</c>, if replace logic was hased, <c>false</c> otherwise.</returns>
        /// <param name="control_type">Control type.</param>
		public bool HasReplaceLogic(string control_type)
		{
			// A replace rule needs at least five space-separated words. For example, "Replace A
			// with B now" has five words and passes.
			if (control_type.ToLower().Contains("replace") && control_type.Split(' ').Length >= 5)
			{
				return true;
			}
			return false;
		}

		/// <summary>
        /// Gets the benefit add value amounts.
        /// </summary>
        /// <returns>The benefit add value amounts.</returns>
        /// <param name="s">S.</param>
		public List<benefit_add_value_amounts> GetBenefitAddValueAmounts(string s)
		{
			return _db.Execute<benefit_add_value_amounts>(Queries.Benefit_Add_Value_Amounts_SQL(), s).ToList();
		}
		/// <summary>
        /// Gets the fee for product.
        /// </summary>
        /// <returns>The fee for product.</returns>
        /// <param name="product">Product.</param>
        /// <param name="policy">Policy.</param>
        /// <param name="mode">Mode.</param>
		private decimal GetFeeForProduct(string product, PortalOutputPoliciesPolicy policy, string mode)
		{
			decimal ReturnValue = 0M;
			// Only the first benefit whose description contains "Fee" is used, because the loop
			// breaks after the switch even when the mode is unrecognised and nothing is assigned,
			// leaving 0.
			foreach (PortalOutputPolicyBenefitInfoBenefit benefit in policy.BenefitInfoForInsured)
			{
				if (benefit.ProductDesc != null)
				{
					if (benefit.ProductDesc.Contains("Fee"))
					{
						switch (mode)
						{
							case "M":
								ReturnValue = Convert.ToDecimal(benefit.MonthlyPremium);
								break;
							case "Q":
								ReturnValue = Convert.ToDecimal(benefit.QuarterlyPremium);
								break;
							case "S":
								ReturnValue = Convert.ToDecimal(benefit.SemiAnnualPremium);
								break;
							case "A":
								ReturnValue = Convert.ToDecimal(benefit.AnnualPremium);
								break;
							default: break;
						}
						break;
					}
				}
			}
			return ReturnValue;
		}

		/// <summary>
        /// Gets the factor.
        /// </summary>
        /// <returns>The factor.</returns>
        /// <param name="pmtmode">Pmtmode.</param>
        /// <param name="product_id">Product identifier.</param>
        /// <param name="state">State.</param>
		public decimal GetFactor(string pmtmode, string product_id, string state)
		{
			decimal FACTOR = 1m;
			string sql = "";
			string mode_rule = "";
			// Both suffixes are removed before the lookup, so "X_spouse" and "X_2spouse" rate with
			// the same mode rule as "X". "_spouse" is replaced first; it is not a substring of
			// "_2spouse", so both forms are caught.
			product_id = product_id.Replace("_spouse", "").Replace("_2spouse", ""); //take off spouse designator
			string segt_id = GetSegmentId(product_id, state);
			// An empty segment id falls back to the product id itself, so the mode-rule queries
			// always get a non-empty key.
			segt_id = (segt_id == "") ? product_id : segt_id;//if no segment id use product id
			sql = Queries.Mode_Rule_SQL1();
			List<StringData> mode_rule_return = _db.Execute<StringData>(sql, segt_id, segt_id, segt_id, segt_id, segt_id, state).ToList();
			// Mode_Rule_SQL1 is tried first with the state, and Mode_Rule_SQL2 only when it finds
			// no row. If neither finds a row, mode_rule stays "" and the factor queries run with
			// an empty rule.
			if (mode_rule_return.Count == 0)
			{
				sql = Queries.Mode_Rule_SQL2();
				mode_rule_return = _db.Execute<StringData>(sql, segt_id, segt_id).ToList();
			}

			mode_rule = (mode_rule_return.Count > 0) ? mode_rule_return[0].data.Trim() : mode_rule; 
			// Only the first character of pmtmode is read, so "Monthly" and "M" behave alike. An
			// empty pmtmode throws here. "M" and "C" share the monthly factor under "PAC", while
			// quarterly and semi-annual use "DIR".
			switch (pmtmode.Substring(0, 1))
			{
				case "M":
				case "C":
					sql = Queries.Factor_SQL("MONTHLY_FACTOR");
					mode_rule_return = _db.Execute<StringData>(sql, "PAC", mode_rule).ToList();
					if (mode_rule_return.Count > 0)
					{
						FACTOR = Convert.ToDecimal(mode_rule_return[0].data);
					}
					break;
				case "Q":
					sql = Queries.Factor_SQL("QUARTERLY_FACTOR");
					mode_rule_return = _db.Execute<StringData>(sql, "DIR", mode_rule).ToList();
					if (mode_rule_return.Count > 0)
					{
						FACTOR = Convert.ToDecimal(mode_rule_return[0].data);
					}
					break;
				case "S":
					sql = Queries.Factor_SQL("SEM_ANNUAL_FACTOR");
					mode_rule_return = _db.Execute<StringData>(sql, "DIR", mode_rule).ToList();
					if (mode_rule_return.Count > 0)
					{
						FACTOR = Convert.ToDecimal(mode_rule_return[0].data);
					}
					break;
				// Annual and any unknown mode keep the factor of 1, so the premium passes through
				// unchanged.
				case "A": break;
				default:
					break;
			}
			return FACTOR;
		}
		/// <summary>
        /// Gets the segment identifier.
        /// </summary>
        /// <returns>The segment identifier.</returns>
        /// <param name="product_id">Product identifier.</param>
        /// <param name="state">State.</param>
		private string GetSegmentId(string product_id, string state)
		{
			string RetVal = "";
			List<StringData> segt_id_return = _db.Execute<StringData>(Queries.SEGT_ID_SQL(), product_id, 1).ToList();
            if (segt_id_return.Count > 0)
            {
                RetVal = segt_id_return[0].data;
            }
            // A state substitution, when present, overrides the plain segment id found above. That
            // is why this query runs second and its result overwrites RetVal.
            segt_id_return = _db.Execute<StringData>(Queries.Substitution_SEGT_ID_SQL(), product_id, state, 1).ToList();//look in table if this product has substituion for this state
            if (segt_id_return.Count > 0)
            {
                RetVal = segt_id_return[0].data;
            }
			return RetVal;
		}
		/// <summary>
        /// Checks if modalized.
        /// </summary>
        /// <returns><c>true</c>, if if modalized was checked, <c>false</c> otherwise.</returns>
        /// <param name="cov_id">Cov identifier.</param>
		public bool CheckIfModalized(string cov_id)
		{
			// Hyphens become spaces and anything from the first colon on is dropped before the
			// lookup. For example, "AB-1:x" is looked up as "AB 1".
			cov_id = cov_id.Replace('-', ' ');
			cov_id = cov_id.Split(':')[0];

			// see if modalized, remove anything after a colon
			string sql = "";

			sql = Queries.Modalized_SQL();

			object[] parms = { cov_id };

			if (_db.Execute<StringData>(sql, parms).ToList().Count > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
        /// Checks if modalized by product and coverage identifier.
        /// </summary>
        /// <returns><c>true</c>, if if modalized by product and coverage id was checked, <c>false</c> otherwise.</returns>
        /// <param name="product_id">Product identifier.</param>
        /// <param name="cov_id">Cov identifier.</param>
		public bool CheckIfModalizedByProductAndCoverageId(string product_id, string cov_id)
		{
			cov_id = cov_id.Replace('-', ' ');
			cov_id = cov_id.Split(':')[0];
			// The underscore is also cut here, so "AB-1_spouse:x" is looked up as "AB 1".
			cov_id = cov_id.Split('_')[0];

			// see if modalized, remove anything after a colon or underscore
			string sql = "";

			sql = Queries.Modalized_SQL_By_Product_and_CoverageId();

			object[] parms = { product_id, cov_id };

			if (_db.Execute<StringData>(sql, parms).ToList().Count > 0)
			{
				return true;
			}

			return false;
		}
		/// <summary>
        /// Gets the benefits by product code.
        /// </summary>
        /// <returns>The benefits by product code.</returns>
        /// <param name="product">Product.</param>
        /// <param name="state">State.</param>
        /// <param name="age">Age.</param>
		public List<PCOMP_GWCMPAUX> GetBenefitsByProductCode(string product, string state, decimal age)
		{
			// Today's date is packed as yyyymmdd, for example 2024-03-05 as 20240305, so it can be
			// compared as an integer inside the SQL.
			int DATE = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
			return _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_sql(), product, state, product, product, state, DATE, product, state, DATE, state, age, DATE).ToList();
		}
	}
}
