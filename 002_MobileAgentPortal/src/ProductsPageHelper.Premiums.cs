/*
 * Recomputes premiums for modifier and replacement coverages on a quote and pushes the new amounts
 * to the page as a string of ShowQuoteAmount JavaScript calls. UpdateModifierPremiums prices each
 * modifier coverage off the summed premiums of the other coverages, which GetBaseAmountSum
 * supplies. UpdateReplacePremiums and RemoveAReplacePremium read PCOMP rules from the database,
 * and each rule pairs an original product with a target product. They take both of the pair out of
 * the policy XML, then add one back through AddBenefitToPolicyXMLShortRoute. That route ends in
 * SetPremiumTotalsInXML, which rebuilds the per-policy annual, modal and fee totals for the
 * insured and the spouse.
 */
using System;
using System.Linq;
using TelraNo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using System.Collections.Generic;

namespace MobileAgentPortal
{
	public static partial class ProductsPageHelper
	{
		/// <summary>
		/// Returns concatenated JavaScript, one ShowQuoteAmount call per repriced coverage. It
		/// updates the premium fields of the passed policy's benefit objects in place. Exceptions
		/// are rethrown to the caller.
		/// </summary>
		public static string UpdateModifierPremiums(
			PortalOutputPoliciesPolicy policy,
		   	object hybridWebView,
		   	JObject jo,
		   	DRABEVODatabase dbData,
		   	PortalOutputPolicy policyXML
		) {
			string jscript = "";
			if (jo["attach_to"] != null) { string attachto = jo["attach_to"].ToString (); }

			try {
				// The "_spouse" marker in the triggering element's id picks which list gets
				// repriced: the insured list when it is absent, the spouse list in the block below
				// when it is present. A null or missing "id" makes the cast's Contains call throw.
				if (policy.BenefitInfoForInsured != null && ! ((string)jo ["id"]).Contains ("_spouse"))
	            {
	                // Only coverages the database flags as modifiers are repriced, and any whose
	                // description contains "fee" in any letter case is skipped.
	                foreach (var coverage in policy.BenefitInfoForInsured.Where(p => dbData.IsModifier(p.ProductId) 
																				&& ! p.ProductDesc.ToLower ().Contains ("fee")))
	                {
	                	// The annual premium comes from the database, using as its base the
	                	// annual-mode sum of every other labelled, non-fee, non-dues coverage.
	                	// AnnualPremium is overwritten inside the loop, so a modifier processed
	                	// later sees the new premium of one processed earlier in its base.
	                	coverage.AnnualPremium = dbData.GetBenefitAmount(coverage.ProductId, 
																		string.Empty,
																		"A",
																		policy.ProductCode,
																		policyXML,
																		null,
																		0,
																		null,
																		string.Empty,
																		string.Empty,
																		string.Empty,
                                                                        GetBaseAmountSum(coverage.QuoteLabel, 
																                    "A", 
																                    coverage.QuoteLabel.Contains("_spouse"),
																		 			policy),
																		policy,
																		null,
                                                                        "{}"
																	);
														   
						// Each modal premium is the annual premium times a factor keyed by mode
						// letter, product and issue state. For example, an annual premium of 120
						// with a monthly factor of 0.09 gives 10.80.
						coverage.MonthlyPremium    = coverage.AnnualPremium * dbData.GetFactor ("M", 
																		coverage.ProductId, 
																		policyXML.PolicyControl.IssueState);
						coverage.QuarterlyPremium  = coverage.AnnualPremium * dbData.GetFactor ("Q", 
																		coverage.ProductId,
                                                                       policyXML.PolicyControl.IssueState);
						coverage.SemiAnnualPremium =  coverage.AnnualPremium * dbData.GetFactor ("S", 
                                                                        coverage.ProductId, 
                                                                        policyXML.PolicyControl.IssueState);
					    // Premium holds the amount for the policy's billing mode, chosen by the
					    // first letter of ModePremium. A mode starting with "Q", for instance,
					    // reuses the quarterly factor.
					    coverage.Premium           = coverage.AnnualPremium * dbData.GetFactor (
                                                                        policyXML.PolicyControl.ModePremium.Substring (0, 1), 
                                                                        coverage.ProductId, 
                                                                        policyXML.PolicyControl.IssueState);
                       
						// Quote label, premium, catName and contId are embedded as literals in the
						// script. The premium goes in unquoted, as a number.
						jscript += string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');", 
							coverage.QuoteLabel,
							coverage.Premium.ToString(), 
							(string)jo["catName"],(string)jo["contId"]);
	                }
	            }

                if(policy.BenefitInfoForSpouse != null && ((string)jo ["id"]).Contains ("_spouse")) {
                    // Spouse coverage ids carry a "_spouse" suffix, so it is stripped before the
                    // modifier lookup. The pricing calls below still use the suffixed id.
                    foreach(var coverage in policy.BenefitInfoForSpouse.Where(p => dbData.IsModifier(p.ProductId.Replace("_spouse","")) 
                                                                                && ! p.ProductDesc.ToLower ().Contains ("fee"))) {
                        coverage.AnnualPremium = dbData.GetBenefitAmount (coverage.ProductId, 
                                                                            string.Empty,
                                                                            "A",
                                                                            policy.ProductCode,
                                                                            policyXML,
                                                                            null,
                                                                            0,
                                                                            null,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            GetBaseAmountSum(coverage.QuoteLabel, 
                                                                                        "A", 
                                                                                        coverage.QuoteLabel.Contains("_spouse"),
                                                                                        policy),
                                                                            policy,
                                                                            null,
                                                                            "{}"
                                                                        );
                             
                        coverage.MonthlyPremium    = coverage.AnnualPremium * dbData.GetFactor ("M", 
                                                                                    coverage.ProductId, 
                                                                                    policyXML.PolicyControl.IssueState);
                        coverage.QuarterlyPremium  = coverage.AnnualPremium * dbData.GetFactor ("Q", 
                                                                                    coverage.ProductId, 
                                                                                    policyXML.PolicyControl.IssueState);
                        coverage.SemiAnnualPremium =  coverage.AnnualPremium * dbData.GetFactor ("S", 
                                                                                    coverage.ProductId, 
                                                                                    policyXML.PolicyControl.IssueState);
                        coverage.Premium           = coverage.AnnualPremium * dbData.GetFactor (
                                                                                    policyXML.PolicyControl.ModePremium.Substring (0, 1), 
                                                                                    coverage.ProductId, 
                                                                                    policyXML.PolicyControl.IssueState);

                        jscript += string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');", 
                            coverage.QuoteLabel,
                            coverage.Premium.ToString(), 
                            (string)jo["catName"],(string)jo["contId"]);
                    }
                }
			} catch (Exception ex) {
				throw ex;
			}
	        return jscript;
		}

		/// <summary>
		/// Runs the replacement rules for the policy and returns ShowQuoteAmount calls for each
		/// coverage that was re-added. Errors are logged rather than thrown, so the script built up
		/// to the failure is still returned.
		/// </summary>
		public static string UpdateReplacePremiums(
                   PortalOutputPoliciesPolicy policy,
                   object hybridWebView, 
                   JObject jo,
                   PortalOutputPolicy policyXML,
			       DRABEVODatabase dbData
        )
        {
			string jscript = "";
		    if (jo["attach_to"] != null) { string attachto = jo["attach_to"].ToString (); }

			try {
				string controltype = string.Empty;
				string OriginalProductId = string.Empty;
				string TargetProductId = string.Empty;
				int OriginalbenefitAmt = 0;
				string OriginalQuoteLabel = string.Empty;
				// Product codes starting with "MSG" or "MSC" are rated on the first applicant's
				// MedSupAge; all others use AppAge.
				decimal appAge = (policy.ProductCode.StartsWith ("MSG") || policy.ProductCode.StartsWith ("MSC")) ?
	                            policyXML.NameInfo [0].MedSupAge : policyXML.NameInfo [0].AppAge;

               // The date is packed as a YYYYMMDD integer: year times 10000, plus month times 100,
               // plus day. The second assignment replaces today's date with the policy's issued
               // date, and that is the value passed to the query.
               int currentDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
                currentDate = policyXML.PolicyControl.IssuedDate.Year * 10000 + policyXML.PolicyControl.IssuedDate.Month * 100 + policyXML.PolicyControl.IssuedDate.Day;

                // Keeps only rule rows whose ACTION_IND matches one of the three PCOMP_Action
                // names and whose COVERAGE_ID is already a coverage on the insured or spouse list.
                // The null-conditional on the spouse list lets a policy without spouse benefits
                // match on the insured side only.
                var pcomps = dbData.Get_PCOMP_By_Product_code (policy.ProductCode, 
				                                                    policyXML.PolicyControl.IssueState,
				                                                    appAge,currentDate).ToList().Where(tv1 => (tv1.ACTION_IND == DRABEVODatabase.PCOMP_Action.RPR.ToString()
                                                                                                            || tv1.ACTION_IND == DRABEVODatabase.PCOMP_Action.RPS.ToString()
                                                                                                            || tv1.ACTION_IND == DRABEVODatabase.PCOMP_Action.NHB.ToString())

                                                                                                            && (policy.BenefitInfoForInsured.Select(tv => tv.ProductId).Contains(tv1.COVERAGE_ID)
                                                                                                            || policy.BenefitInfoForSpouse?.Select(tv => tv.ProductId).Contains(tv1.COVERAGE_ID) == true)).ToList ();

		        foreach (var pcomp in pcomps) {
					// CONTROL_TYPE is read as space-separated tokens. Token 1 is the original
					// product id and token 3 is the product whose presence picks the branch below,
					// so a value with fewer than four tokens throws and ends the whole loop.
					string[] is_A_R_P = pcomp.CONTROL_TYPE.Split (' ');
					controltype = is_A_R_P [3];
					OriginalProductId = is_A_R_P [1];
					TargetProductId = pcomp.COVERAGE_ID;

					bool IsForPrimary = true;

					// A rule applies only when the coverage list already holds either the original
					// or the target product.
					if (PolicyContainsTargetOrSource (policy, IsForPrimary, OriginalProductId, TargetProductId)) {
						// The label comes from the first matching coverage in list order. The
						// amount prefers the original product's benefit amount and falls back to
						// the target's.
						OriginalQuoteLabel = GetQuoteLabelFromOriginalOrTarget (policy, IsForPrimary, OriginalProductId, TargetProductId);
						OriginalbenefitAmt = GetBenefitAmountFromOriginalOrTarget (policy, IsForPrimary, OriginalProductId, TargetProductId);
						JObject joOriginalCoverage = new JObject ();

						joOriginalCoverage.Add ("id", OriginalProductId);
						joOriginalCoverage.Add ("value", OriginalbenefitAmt);
						joOriginalCoverage.Add ("amtlbl", OriginalQuoteLabel);
						joOriginalCoverage.Add ("product_code", policy.ProductCode);
						// Both products of the pair are removed from the policy XML before
						// pricing. The code then adds back exactly one of them, so the pair never
						// ends up holding both.
						ProductsPageHelper.RemoveBenefitFromXml (JsonConvert.SerializeObject (joOriginalCoverage, Formatting.None), policyXML);
						JObject joTargetCoverage = new JObject ();
						joTargetCoverage.Add ("id", TargetProductId);
						joTargetCoverage.Add ("value", OriginalbenefitAmt);
						joTargetCoverage.Add ("amtlbl", OriginalQuoteLabel);
						joTargetCoverage.Add ("product_code", policy.ProductCode);
						ProductsPageHelper.RemoveBenefitFromXml (JsonConvert.SerializeObject (joTargetCoverage, Formatting.None), policyXML);

						// When the control product is on the policy, the target replaces the
						// original. Otherwise the original is restored at the same benefit amount.
						if (TestCondition (policy, IsForPrimary, controltype)) {
							// Priced twice with the same benefit amount: first in annual mode "A",
							// which feeds the modal fields of the new benefit, and then in the
							// policy's own billing mode for the Premium shown to the user.
							var AnnualBenefitAmt = dbData.GetBenefitAmount (
												TargetProductId, 
												OriginalbenefitAmt.ToString (),
			                                	"A",
			                                	policy.ProductCode, 
                                                policyXML, 
                                                null, 
												OriginalbenefitAmt, 
                                                null, 
                                                string.Empty, 
                                                string.Empty, 
                                                string.Empty,
			                                	0,
			                                	policy,
			                                	null,
                                                "{}"
			                                );

							var selectedBenefitAmt = dbData.GetBenefitAmount (
												TargetProductId, 
												OriginalbenefitAmt.ToString(),
					                           	policyXML.PolicyControl.ModePremium.Substring (0, 1),
					                           	policy.ProductCode, 
					                           	policyXML, 
					                           	null, 
												OriginalbenefitAmt,
					                           	null, 
					                           	string.Empty, 
					                           	string.Empty, 
					                           	string.Empty,
					                           	0,
					                           	policy,
					                           	null,
												"{}"
				                            );

							// The rule's DISPLAY_ORDER and ATTACH_TO are carried onto the new
							// benefit, where the ordering decides its position in the sorted list.
							AddBenefitToPolicyXMLShortRoute (policy, IsForPrimary, policy.ProductCode, 
									TargetProductId, AnnualBenefitAmt, 
				                    selectedBenefitAmt, 
				                    OriginalQuoteLabel, OriginalbenefitAmt, 
				                    policyXML, 
				                    dbData, 
                                    pcomp.DISPLAY_ORDER, 
                                    pcomp.ATTACH_TO);

							// The re-added product keeps the original label, so the page updates
							// the same quote field.
							jscript += string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');", 
								OriginalQuoteLabel,
								selectedBenefitAmt.ToString(), 
								(string)jo["catName"],(string)jo["contId"]);
						} else {
							var AnnualBenefitAmt= dbData.GetBenefitAmount (
												OriginalProductId, 
												OriginalbenefitAmt.ToString(),
                               					"A", 
                               					policy.ProductCode, 
                               					policyXML, 
                               					null, 
												OriginalbenefitAmt,
                               					null,
                               					string.Empty,
                               					string.Empty,
                               					string.Empty,
                               					0,
                               					policy,
                               					null,
                                                "{}");

							var selectedBenefitAmt= dbData.GetBenefitAmount (
												OriginalProductId,
												OriginalbenefitAmt.ToString(), 
					                           policyXML.PolicyControl.ModePremium.Substring (0, 1),
					                           policy.ProductCode, 
					                           policyXML, 
					                           null, 
												OriginalbenefitAmt,
					                           null,
					                           string.Empty,
					                           string.Empty,
					                           string.Empty,
					                           0,
					                           policy,
					                           null,
                                                "{}");

							AddBenefitToPolicyXMLShortRoute (policy, IsForPrimary,policy.ProductCode, 
									OriginalProductId, AnnualBenefitAmt, 
                                    selectedBenefitAmt, 
                                    OriginalQuoteLabel, 
				                    OriginalbenefitAmt, 
				                    policyXML, 
				                    dbData, 
                                    pcomp.DISPLAY_ORDER, 
                                    pcomp.ATTACH_TO);

							jscript += string.Format("ShowQuoteAmount('{0}',{1},'{2}','{3}');", 
                                OriginalQuoteLabel,
								selectedBenefitAmt.ToString(), 
								(string)jo["catName"],(string)jo["contId"]);
						}
					}
				}

                // After the rules have run, a modifier id clears the ROP factor for its side:
                // ROPFactorSP for a "_spouse" id and ROPFactorIN otherwise.
                string thisId = (string)jo["id"];
              if(dbData.IsModifier(thisId.Replace ("_spouse", "")))
                {
                    if (thisId.Contains("_spouse") )
                        policy.ROPFactorSP = null;
                    else
                        policy.ROPFactorIN = null;
                }
			} catch (Exception ex) {
				DRABEVOApp.LogMessage("ProductsPage.UpdateModifierPremiums()", ex);
			}

	        return jscript;
        }

		/// <summary>
		/// Removes each original/target pair tied to the triggering coverage id and does not add
		/// either one back. The returned script string is always empty, because nothing is appended
		/// to it.
		/// </summary>
		static string RemoveAReplacePremium(
            PortalOutputPoliciesPolicy policy,
            dynamic hybridWebView,
            JObject jo,
            PortalOutputPolicy policyXML,
			DRABEVODatabase dbData
		)
        {
			string jscript = "";
			if (jo["attach_to"] != null) { string attachto = jo["attach_to"].ToString (); }

			try {
				string controltype = string.Empty;
				string OriginalProductId = string.Empty;
				string TargetProductId = string.Empty;
				int OriginalbenefitAmt = 0;
				string OriginalQuoteLabel = string.Empty;

				decimal appAge = (policy.ProductCode.StartsWith ("MSG") || policy.ProductCode.StartsWith ("MSC")) ?
	                            policyXML.NameInfo [0].MedSupAge : policyXML.NameInfo [0].AppAge;
		
                

				int currentDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
                currentDate = policyXML.PolicyControl.IssuedDate.Year * 10000 + policyXML.PolicyControl.IssuedDate.Month * 100 + policyXML.PolicyControl.IssuedDate.Day;
                
				// Same rule query and filter as in UpdateReplacePremiums, using the issued date
				// packed as YYYYMMDD.
				var pcomps = dbData.Get_PCOMP_By_Product_code (policy.ProductCode, 
				                                                    policyXML.PolicyControl.IssueState,
				                                                    appAge,currentDate).ToList().Where(tv1 => (tv1.ACTION_IND == DRABEVODatabase.PCOMP_Action.RPR.ToString()
                                                                                                            || tv1.ACTION_IND == DRABEVODatabase.PCOMP_Action.RPS.ToString()
                                                                                                            || tv1.ACTION_IND == DRABEVODatabase.PCOMP_Action.NHB.ToString())

                                                                                                            && (policy.BenefitInfoForInsured.Select(tv => tv.ProductId).Contains(tv1.COVERAGE_ID)
                                                                                                            || policy.BenefitInfoForSpouse?.Select(tv => tv.ProductId).Contains(tv1.COVERAGE_ID) == true)).ToList ();

		        foreach (var pcomp in pcomps) {
					string[] is_A_R_P = pcomp.CONTROL_TYPE.Split (' ');
					controltype = is_A_R_P [3];
					OriginalProductId = is_A_R_P [1];
					TargetProductId = pcomp.COVERAGE_ID;

					bool IsForPrimary = true;

					// A rule is acted on only when the triggering id equals its original or its
					// target product id exactly, with the "_spouse" suffix included.
					if (((string)jo ["id"]).ToString() == OriginalProductId || ((string)jo ["id"]).ToString() == TargetProductId) {
						if (PolicyContainsTargetOrSource (policy, IsForPrimary, OriginalProductId, TargetProductId)) {

							JObject joOriginalCoverage = new JObject ();

							joOriginalCoverage.Add ("id", OriginalProductId);
							// The benefit amount and label sent with the removal request keep
							// their initial values here: 0 and an empty string.
							joOriginalCoverage.Add ("value", OriginalbenefitAmt);
							joOriginalCoverage.Add ("amtlbl", OriginalQuoteLabel);
							joOriginalCoverage.Add ("product_code", policy.ProductCode);
							ProductsPageHelper.RemoveBenefitFromXml (JsonConvert.SerializeObject (joOriginalCoverage, Formatting.None), policyXML);

                            JObject joTargetCoverage = new JObject ();
							joTargetCoverage.Add ("id", TargetProductId);
							joTargetCoverage.Add ("value", OriginalbenefitAmt);
							joTargetCoverage.Add ("amtlbl", OriginalQuoteLabel);
							joTargetCoverage.Add ("product_code", policy.ProductCode);
							ProductsPageHelper.RemoveBenefitFromXml (JsonConvert.SerializeObject (joTargetCoverage, Formatting.None), policyXML);
						}
					}
				}
			} catch (Exception ex) {
				DRABEVOApp.LogMessage("ProductsPage.UpdateModifierPremiums()", ex);
			}

	        return jscript;
        }

		/// <summary>
		/// Returns true as soon as one coverage has either product id, and false for an empty or
		/// missing list.
		/// </summary>
		static bool PolicyContainsTargetOrSource(PortalOutputPoliciesPolicy policy, 
			bool IsForPrimary, string OriginalId, string TargetId)
		{
			IsForPrimary = true;
			foreach (var coverage in IsForPrimary ?
				(policy.BenefitInfoForInsured != null ? policy.BenefitInfoForInsured.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ()) :
				(policy.BenefitInfoForSpouse != null ? policy.BenefitInfoForSpouse.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ())) {
				if (coverage.ProductId == OriginalId || coverage.ProductId == TargetId) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when the chosen side has a coverage whose id equals testProductId. A null
		/// list counts as empty, so the result is false.
		/// </summary>
		static bool TestCondition(PortalOutputPoliciesPolicy policy, bool IsForPrimary, string testProductId)
		{
			foreach (var coverage in IsForPrimary ?
				(policy.BenefitInfoForInsured != null ? policy.BenefitInfoForInsured.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ()) :
				(policy.BenefitInfoForSpouse != null ? policy.BenefitInfoForSpouse.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ())) {
				if (coverage.ProductId == testProductId) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the quote label of the first coverage in list order matching either id, or an
		/// empty string when none matches.
		/// </summary>
		static string GetQuoteLabelFromOriginalOrTarget(PortalOutputPoliciesPolicy policy, bool IsForPrimary, string OriginalId, string TargetId)
		{
			foreach (var coverage in IsForPrimary ?
				(policy.BenefitInfoForInsured != null ? policy.BenefitInfoForInsured.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ()) :
				(policy.BenefitInfoForSpouse != null ? policy.BenefitInfoForSpouse.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ())) {
				if (coverage.ProductId == OriginalId || coverage.ProductId == TargetId) {
					return coverage.QuoteLabel;
				}
			}
			return "";
		}

		/// <summary>
		/// The original id is searched over the whole list before the target id. For example, if
		/// the original has a benefit amount of 5000 and the target 7000, the result is 5000. It
		/// returns 0 when neither is found.
		/// </summary>
		static int GetBenefitAmountFromOriginalOrTarget(PortalOutputPoliciesPolicy policy, bool IsForPrimary, string OriginalId, string TargetId)
		{
			var lstCoverages = IsForPrimary ?
				(policy.BenefitInfoForInsured != null ? policy.BenefitInfoForInsured.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ()) :
				(policy.BenefitInfoForSpouse != null ? policy.BenefitInfoForSpouse.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ());

			foreach (var coverage in lstCoverages)
				if (coverage.ProductId == OriginalId)
					return (int)coverage.BenefitAmount;

			foreach (var coverage in lstCoverages)
				if (coverage.ProductId == TargetId)
					return (int)coverage.BenefitAmount;

			return 0;
		}

		/// <summary>
		/// Builds a benefit record from the supplied prices and appends it to a copy of the chosen
		/// side's list. It then stores the sorted copy back on the policy and recomputes the
		/// premium totals.
		/// </summary>
		static void AddBenefitToPolicyXMLShortRoute(PortalOutputPoliciesPolicy policy, bool IsForPrimary,string ProductCode,
			string CoverageId, decimal AnnualBenefitAmt, decimal selectedBenefitAmt, string lbl, long benefitAmt, 
			PortalOutputPolicy policyXML, DRABEVODatabase dbData, short? displayOrder, String attachedTo)
		{
			// ToList gives a new List, which is what makes the later cast to List and the Add call
			// work. Changes reach the policy only through the assignment further down.
			var lstCoverages = IsForPrimary ?
				(policy.BenefitInfoForInsured != null ? policy.BenefitInfoForInsured.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ()) :
				(policy.BenefitInfoForSpouse != null ? policy.BenefitInfoForSpouse.ToList () : new List<PortalOutputPolicyBenefitInfoBenefit> ());

			var	groupData = dbData.GetBenefitTypeAndUnitValue (CoverageId);
			var coverageDesc = dbData.GetProductDesc (CoverageId.Replace ("_spouse", ""), policy.ProductCode);
			PortalOutputPolicyBenefitInfoBenefit pb = null;

			// The monthly, quarterly and semiannual fields use factors keyed by the policy's
			// product code, not the coverage id. Premium is taken directly from the billing-mode
			// price.
			pb = new PortalOutputPolicyBenefitInfoBenefit () {
                Premium           = selectedBenefitAmt,
                MonthlyPremium    = AnnualBenefitAmt* dbData.GetFactor ("M", policy.ProductCode, policyXML.PolicyControl.IssueState),
                QuarterlyPremium  = AnnualBenefitAmt * dbData.GetFactor ("Q", policy.ProductCode,policyXML.PolicyControl.IssueState),
                SemiAnnualPremium = AnnualBenefitAmt * dbData.GetFactor ("S", policy.ProductCode, policyXML.PolicyControl.IssueState),
                AnnualPremium     = AnnualBenefitAmt,
                BenefitAmount     = benefitAmt,
                BenefitType       = groupData != null ? groupData.id.ToString () : string.Empty,
                ProductId         = CoverageId,
                ProductDesc       = coverageDesc,
                QuoteLabel        = lbl,
                DisplayOrder      = displayOrder,
                BenefitNameType   = attachedTo
			};

			(lstCoverages as List<PortalOutputPolicyBenefitInfoBenefit>).Add (pb);

		    // A "_spouse" marker in either the coverage id or the label routes the list to the
		    // spouse side. Adding a spouse benefit also sets the policy's Spouse string to "True".
		    if (CoverageId.Contains ("_spouse") || (lbl?.Contains ("_spouse") == true)) {
				// OrderBy is a stable sort, so coverages with equal DisplayOrder keep their list
				// order. Null display orders sort first.
				policy.BenefitInfoForSpouse = lstCoverages.OrderBy (o => o.DisplayOrder).ToArray ();
				policy.Spouse = policy.BenefitInfoForSpouse.Length > 0 ? "True" : "False";
			} else {
				policy.BenefitInfoForInsured = lstCoverages.OrderBy (o => o.DisplayOrder).ToArray ();
			}
			// Totals are recomputed across every policy in policyXML, not only the one just
			// changed.
			SetPremiumTotalsInXML (policyXML,dbData);
		}


		/// <summary>
		/// Sums the premium for the requested mode letter over one side's coverages. Fee and dues
		/// coverages are left out, as are the coverage carrying quotelbl and coverages with blank
		/// labels. A null policy returns 0.
		/// </summary>
		public static decimal GetBaseAmountSum(string quotelbl, 
			                                    string pmtmode, 
			                                    bool isSpouse, 
			                                    PortalOutputPoliciesPolicy policy)
        {
		 	if (policy == null) return 0;

			decimal BaseAmount = 0.0m;
            try
            {
                if (!isSpouse)
                {
                    if (policy.BenefitInfoForInsured != null)
                    {
                        foreach (var coverage in policy.BenefitInfoForInsured)
                        {
							// Example: annual premiums of 100 and 50, plus a fee of 10, with
							// quotelbl set to the label of the 50 one, give 100. A mode letter
							// other than M, Q, S or A adds nothing.
							if (coverage.ProductDesc != null
								&& ! coverage.ProductDesc.ToLower ().Contains ("fee")
                                && ! coverage.ProductDesc.ToLower().Contains ("dues")
								&& coverage.QuoteLabel != quotelbl
								&& coverage.QuoteLabel.Trim () != "")
								switch (pmtmode.Substring (0, 1)) {
								case "M": BaseAmount += coverage.MonthlyPremium;
									break;
								case "Q": BaseAmount += coverage.QuarterlyPremium;
									break;
								case "S": BaseAmount += coverage.SemiAnnualPremium;
									break;
								case "A": BaseAmount += coverage.AnnualPremium;
									break;
								}
                        }
                    }
                }
                else {
                    if (policy.BenefitInfoForSpouse != null)
                    {
                        foreach (var coverage in policy.BenefitInfoForSpouse)
                        {
							if (coverage.ProductDesc != null
								&& ! coverage.ProductDesc.ToLower ().Contains ("fee")
                                && !coverage.ProductDesc.ToLower().Contains ("dues")
								&& coverage.QuoteLabel != quotelbl
								&& coverage.QuoteLabel.Trim () != "")
								switch (pmtmode.Substring (0, 1)) {
								case "M": BaseAmount += coverage.MonthlyPremium;
									break;
								case "Q": BaseAmount += coverage.QuarterlyPremium;
									break;
								case "S": BaseAmount += coverage.SemiAnnualPremium;
									break;
								case "A": BaseAmount += coverage.AnnualPremium;
									break;
								}
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.GetBaseAmountSum()", ex);
            }
		    return BaseAmount;
        }

        /// <summary>
        /// For each policy, writes string totals for the insured and, when spouse cover is on, for
        /// the spouse: annual premium, billing-mode premium and application fee. Errors are logged
        /// and end the update part way through.
        /// </summary>
        public static void SetPremiumTotalsInXML(PortalOutputPolicy policyXML, DRABEVODatabase dbData)
        {
            try
            {
                // This runs before the loop, which reads PolicyControl.Spouse to decide whether
                // spouse totals are written.
                PolicyXMLHelper.SetPolicySpouse(policyXML);
				foreach (var policy in policyXML.Policies)
                {
                   	decimal annualPremiumSumIN = 0, annualPremiumSumSP = 0,
							modePremiumSumIN = 0, modePremiumSumSP = 0,
                            appFeeSumIN = 0, appFeeSumSP = 0;

					if (policy.BenefitInfoForInsured != null) {
						foreach (var coverage in policy.BenefitInfoForInsured) {
							if (coverage.ProductDesc != null) {

                                // A fee coverage counts as an application fee only when the
                                // database says it is not modalized. A modalized fee falls through
                                // and is totalled like any other coverage.
                                if (coverage.ProductDesc.ToLower().Contains("fee") && ! dbData.CheckIfModalizedByProductAndCoverageId(policy.ProductCode, coverage.ProductId))
                                {
                                    appFeeSumIN += (coverage.AnnualPremium);
                                    continue;
                                }

                                // Annual premium is counted only when the mode premium is
                                // positive. The mode premium is always added. Example: coverages
                                // priced 10 (annual 120) and 0 (annual 50), plus an unmodalized
                                // fee of 25, give AnnualPremiumIN 120, ModePremiumIN 10 and
                                // AppFeeIN 25.
                                if (coverage.Premium > 0)
                                    annualPremiumSumIN += coverage.AnnualPremium;
                                modePremiumSumIN += coverage.Premium;
							}
						}
                        // The totals are written as strings even when the list is empty, in which
                        // case each becomes 0. A null insured list leaves the old values
                        // untouched.
                        policy.AnnualPremiumIN = annualPremiumSumIN.ToString();
                        policy.ModePremiumIN = modePremiumSumIN.ToString();
                        policy.AppFeeIN = appFeeSumIN.ToString();
                    }
                    // Spouse totals are rebuilt only when the policy-level Spouse flag is "True".
                    // Otherwise the policy's previous spouse totals stay as they were.
                    if (policyXML.PolicyControl.Spouse == "True" && policy.BenefitInfoForSpouse != null)
					{
                        foreach (var coverage in policy.BenefitInfoForSpouse)
						{
							if (coverage.ProductDesc != null)
                            {

                                // The fee check needs the base coverage id, so the "_spouse"
                                // suffix is stripped before the modalization lookup.
                                if (coverage.ProductDesc.ToLower().Contains("fee") && ! dbData.CheckIfModalizedByProductAndCoverageId(policy.ProductCode, (coverage.ProductId.Replace("_spouse",""))))
                                {
                                    appFeeSumSP += (coverage.AnnualPremium );
                                    continue;
                                }

								if (coverage.Premium > 0)
									annualPremiumSumSP += coverage.AnnualPremium;

                                modePremiumSumSP += coverage.Premium;
							}
						}
						policy.AnnualPremiumSP = annualPremiumSumSP.ToString();
						policy.ModePremiumSP = modePremiumSumSP.ToString();
						policy.AppFeeSP = appFeeSumSP.ToString();
					}
				}
			}
			catch (Exception ex)
            {
                DRABEVOApp.LogMessage("ProductsPage.SetPremiumTotalsInXML()", ex);
            }
		}
	}
}
