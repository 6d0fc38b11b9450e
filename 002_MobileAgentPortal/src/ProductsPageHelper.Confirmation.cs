/*
 * Builds the review page that an applicant sees before submitting, and returns it as a JSON array
 * of question objects. GetConfirmationContents reads the applicant details from the
 * PortalOutputPolicy. It then walks the selected products in list order, looking up each product's
 * policy and coverage data through DRABEVODatabase, and emits HTML fragments paired with a control
 * type. The fragments form valid markup only when rendered in order, because the benefit table is
 * opened in one row and closed in the total row. Premiums are summed as rows are added, and
 * BRIVOLIO applications get a five-column table with separate applicant and spouse totals per
 * payment mode. SetELRATIAValues parses a JSON object string and passes it, for each selected
 * product's policy, to SetCHSHeightAndSmoker.
 */
namespace MobileAgentPortal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Products page helper.
    /// </summary>
    public static partial class ProductsPageHelper
    {
        /// <summary>
        /// Returns the serialized question list, or an empty string when policyXML.Policies is null
        /// or when any step throws. A missing name, address, birth date or policy therefore
        /// produces an empty page rather than an error reaching the caller. Rows are added strictly
        /// in page order, and each row's list position becomes its question_id.
        /// </summary>
        public static string GetConfirmationContents(PortalOutputPolicy policyXML, string applicationName, List<products> selectedProducts, DRABEVODatabase dbData)
        {            
			// Stays empty and is the value returned on both the early exit and the catch path.
			string data = "";
			// Applicant BRIVOLIO totals for three of the four modes. The applicant's monthly sum
			// is kept in totalPremium instead, so all four columns are only complete once the
			// final total row combines them.
			decimal brivolioAnnualTotal = 0.0m;
			decimal brivolioSemiAnnualTotal = 0.0m;
			decimal brivolioQuarterlyTotal = 0.0m;

			// Spouse BRIVOLIO totals for all four modes, filled only in the separate spouse
			// section below.
			decimal brivolioAnnualSpouseTotal = 0.0m;
			decimal brivolioSemiAnnualSpouseTotal = 0.0m;
			decimal brivolioQuarterlyspouseTotal = 0.0m;
			decimal brivolioMonthlySpouseTotal = 0.0m;

			// Column totals for the BRIVOLIO total row; they are assigned only after every product
			// has been processed.
			decimal annualPremium = 0.0m;
			decimal semiAnnualPremium = 0.0m;
			decimal quarterlyPremium = 0.0m;
			decimal monthlyPremium = 0.0m;
			try
			{
				// Only Policies is checked here. NameInfo, AddressInfo and BirthDate are indexed
				// or dereferenced directly further down, and a failure there lands in the catch
				// block.
				if (policyXML.Policies == null)
				{
					return data;
				}

				decimal totalPremium = 0.0m;
				// Called before PolicyControl.Spouse is compared below, so the spouse rows depend
				// on the state of policyXML after this call.
				PolicyXMLHelper.SetPolicySpouse(policyXML);
				// Item1 is the HTML shown to the user and Item2 becomes control_type, either
				// "header" or "label". List order is display order.
				List<Tuple<string, string>> strQuestions = new List<Tuple<string, string>>(); // text, format
				strQuestions.Add(new Tuple<string, string>("<label style='color:red'><b><i>Please review the applicant's personal information and selected benefits to confirm the information is correct. If you need to make any changes, use the navigation in the top left corner of your screen. Your progress will be saved.</i></b></label>", "header"));

				// ADD Policy Information
				strQuestions.Add(new Tuple<string, string>("<br/>Applicant 1:<b>" + WebUtility.HtmlEncode(policyXML.NameInfo[0].FirstName) + "&nbsp;" + WebUtility.HtmlEncode(policyXML.NameInfo[0].MiddleName) + "&nbsp;" + WebUtility.HtmlEncode(policyXML.NameInfo[0].LastName) + "<b>", "label"));
				// Free-text fields go through WebUtility.HtmlEncode so characters such as < or &
				// appear as text. Each part is joined with a non-breaking space or comma even when
				// that part is blank.
				strQuestions.Add(new Tuple<string, string>("Address:<b>" + WebUtility.HtmlEncode(policyXML.AddressInfo[0].Line1) + "&nbsp;" + WebUtility.HtmlEncode(policyXML.AddressInfo[0].Line2) + ", " + WebUtility.HtmlEncode(policyXML.AddressInfo[0].City) + "&nbsp;" + policyXML.AddressInfo[0].State + "&nbsp;" + WebUtility.HtmlEncode(policyXML.AddressInfo[0].ZipCode) + "<b>", "label"));				
				// BirthDate is nullable and .Value throws when it is empty. The custom format
				// prints, for example, 3/7/1980 with no leading zeros.
				strQuestions.Add(new Tuple<string, string>("Birth Date:<b>" + policyXML.NameInfo[0].BirthDate.Value.ToString("M/d/yyyy") + "<b>", "label"));
				strQuestions.Add(new Tuple<string, string>("Gender:<b>" + policyXML.NameInfo[0].Gender + "<b>", "label"));
				strQuestions.Add(new Tuple<string, string>("Email:<b>" + WebUtility.HtmlEncode(policyXML.AddressInfo[0].EmailLine1) + "<b>", "label"));                

				// The spouse flag is a string and must equal "True" exactly; any other text,
				// including "true", skips the second applicant.
				if (policyXML.PolicyControl.Spouse == "True")
				{
					// The second applicant's name and birth date come from NameInfo[1], while the
					// email is EmailLine2 of the first address record, because both applicants
					// share AddressInfo[0].
					strQuestions.Add(new Tuple<string, string>("<br/>Applicant 2:<b>" + WebUtility.HtmlEncode(policyXML.NameInfo[1].FirstName) + "&nbsp;" + WebUtility.HtmlEncode(policyXML.NameInfo[1].MiddleName) + "&nbsp;" + WebUtility.HtmlEncode(policyXML.NameInfo[1].LastName) + "<b>", "label"));
					strQuestions.Add(new Tuple<string, string>("Birth Date:<b>" + policyXML.NameInfo[1].BirthDate.Value.ToString("M/d/yyyy") + "<b>", "label"));
					strQuestions.Add(new Tuple<string, string>("Gender:<b>" + policyXML.NameInfo[1].Gender + "<b>", "label"));
					strQuestions.Add(new Tuple<string, string>("Email:<b>" + WebUtility.HtmlEncode(policyXML.AddressInfo[0].EmailLine2) + "<b>", "label"));
				}

				strQuestions.Add(new Tuple<string, string>("<br/>State of Presentation:<b>" + policyXML.PolicyControl.IssueState + "</b>", "label"));
				// IssuedDate is formatted the same way as the birth dates, month and day without
				// padding.
				strQuestions.Add(new Tuple<string, string>("Effective Date:<b>" + policyXML.PolicyControl.IssuedDate.ToString("M/d/yyyy") + "<b>", "label"));

				// The non-BRIVOLIO table has two columns (benefit, premium). The BRIVOLIO table has five
				// (benefit plus annual, semi-annual, quarterly, monthly). Colspan values in later
				// rows follow the same split.
				if (applicationName != "BRIVOLIO")
				{
					strQuestions.Add(new Tuple<string, string>("<br/><table><tr><th style='text-align:left'>Benefit and Rider information</th><th>Premium&nbsp;</th></tr>", "label"));
					strQuestions.Add(new Tuple<string, string>("<tr><td colspan=2><hr></td></tr>", "label"));
				}
				else
				{
					// assigning fixed values	
					strQuestions.Add(new Tuple<string, string>("<table><tr><th style='text-align:left'><b>Benefit and Rider information</b></th><th style='text-align:right'><b>Annual&nbsp;</b></th><th style='text-align:right'><b>Semi-Annual&nbsp;</b></th><th style='text-align:right'><b>Quarterly&nbsp;</b></th><th style='text-align:right'><b>Monthly Bank Draft</b></th></tr>", "label"));
					strQuestions.Add(new Tuple<string, string>("<tr id=\"hrline\"><td colspan=5><hr></td></tr>", "label"));
				}

				// Each selected product contributes a header row, the applicant rows, and then the
				// spouse rows when they apply. Per-product state such as multipleIndividualsCount
				// and selectedPlanName is reset on every pass.
				foreach (var policy in selectedProducts)
				{					
					// Left empty for other applications, so any plan-name lookup against it
					// returns null.
					var brivolioValues = new List<BRIVOLIOPlanValues>();
					string selectedPlanName = string.Empty;
					// Category ids 1, 2 and 14 are the individual plans. The other BRIVOLIO categories
					// show a plan-name row taken from the benefit amount.
					var unlindividualPlans = new[] { 1, 2, 14 };

					if (applicationName == "BRIVOLIO")
					{
						brivolioValues = GetBRIVOLIOPlanValues(policy.category_id.ToString());
					}
					bool isCategoryCopiable = false;
					// A product is copiable when the database returns at least one copy-rider
					// entry for its code. In that case applicant and spouse coverages are merged
					// into single rows, and the separate spouse section below is skipped.
					var copyRidersList = (dbData.GetCategoryCopyRidersByProductCode(policy.product_code)).ToArray().ToList();
					if (copyRidersList.Count() > 0)
					{
						isCategoryCopiable = true;
					}
					// A non-zero result switches the applicant rows to dependent labelling.
					var anyAdditionalPolicies = dbData.CheckForMultipleIndividuals(policy.product_code);
					// Numbers the dependent rows. The dependent header raises it to 1, and each
					// priced benefit then uses and increments it, so two benefits read "for
					// Dependent 1" and "for Dependent 2".
					int multipleIndividualsCount = 0;
					// The result is dereferenced without a check, so a product missing from
					// policyXML throws and empties the whole page.
					var dbPolicy = PolicyXMLHelper.GetPolicyByProduct(policy.product_code, policyXML);
					// add header
					if (applicationName != "BRIVOLIO")
					{
						strQuestions.Add(new Tuple<string, string>("<tr><td colspan=2><b>" + dbPolicy.ProductDesc + "</b></td>", "label"));
					}
					else
					{
						strQuestions.Add(new Tuple<string, string>("<tr><td><b>" + dbPolicy.ProductDesc + "</b></td><td colspan=4>&nbsp;</td></tr>", "label"));
					}

					// Without insured benefits, only the spouse section can add rows for this
					// product.
					if (dbPolicy.BenefitInfoForInsured != null)
					{
						// The same copiable-with-spouse test is repeated per benefit below, so the
						// header and the merged premium rows always agree.
						if (isCategoryCopiable && dbPolicy.BenefitInfoForSpouse != null)
						{
							if (applicationName != "BRIVOLIO")
							{
								strQuestions.Add(new Tuple<string, string>("<tr><td colspan=2><b>Applicant and Spouse</b></td>", "label"));
							}
							else
							{
								strQuestions.Add(new Tuple<string, string>("<tr><td colspan=5><b>Applicant and Spouse</b></td>", "label"));
							}
						}
						else
						{
							if (anyAdditionalPolicies == 0)
							{
								if (applicationName != "BRIVOLIO")
								{
									strQuestions.Add(new Tuple<string, string>("<tr><td colspan=2><b>Applicant 1</b></td></tr>", "label"));
								}
								else
								{
										
									strQuestions.Add(new Tuple<string, string>("<tr><td colspan=5><b>Applicant 1</b></td></tr>", "label"));
								}
							}
							else
							{
								if (applicationName != "BRIVOLIO")
								{
									strQuestions.Add(new Tuple<string, string>("<tr><td colspan=2>Dependent(s)</td>", "label"));
								}
								else
								{
									strQuestions.Add(new Tuple<string, string>("<tr><td colspan=5>Dependent(s)</td>", "label"));
								}

								multipleIndividualsCount += 1;
							}
						}

						if (applicationName == "BRIVOLIO")
						{
							// If it's one of 1, 2 or 14, then it's individualplans
							if (!unlindividualPlans.Contains(policy.category_id))
							{
								// FirstOrDefault yields null when nothing matches, and the row
								// then shows an empty bold cell.
								selectedPlanName = brivolioValues.Where(p => p.benefitAmount == dbPolicy.BenefitInfoForInsured[0].BenefitAmount.ToString()).Select(p => p.selectedPlan).FirstOrDefault();
								strQuestions.Add(new Tuple<string, string>("<tr><td colspan=2><b>" + selectedPlanName + "</b></td>", "label"));
							}
							else if(dbPolicy.CategoryID == "14")
							{
								// Category 14 matches on the second insured benefit, and the name
								// is not given its own row. It is appended to UITIR coverage rows
								// further down.
								selectedPlanName = brivolioValues.Where(p => p.benefitAmount == dbPolicy.BenefitInfoForInsured[1].BenefitAmount.ToString()).Select(p => p.selectedPlan).FirstOrDefault();								
							}
						}

						foreach (var benefit in dbPolicy.BenefitInfoForInsured)
						{
							// Benefits with a zero or negative premium get no row and add nothing
							// to any total.
							if (benefit.Premium > 0.0m)
							{
								if (isCategoryCopiable && dbPolicy.BenefitInfoForSpouse != null)
								{
									// The spouse coverage is paired by ProductDesc. When one is
									// found, the row shows the combined premium; for example,
									// applicant 12.50 plus spouse 10.00 displays $22.50. Only the
									// spouse share is added to totalPremium here, and the
									// applicant share is added after the row branches.
									var spouse = dbPolicy.BenefitInfoForSpouse.Where(p => p.ProductDesc == benefit.ProductDesc).FirstOrDefault();
									if (spouse != null)
									{
										strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + "</font></td><td><font>" + (spouse.Premium + benefit.Premium).ToString("C2") + "</font></td></tr>", "label"));
										totalPremium += spouse.Premium;
									}
									else
									{
										strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + "</font></td><td><font>" + benefit.Premium.ToString("C2") + "</font></td></tr>", "label"));
									}

									// Type "F" shows the stored benefit amount as currency. Type
									// "U" converts a unit count into an amount.
									if (benefit.BenefitType.ToString() == "F")
									{
										strQuestions.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + benefit.BenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
									}

									if (benefit.BenefitType.ToString() == "U")
									{
										// Uses the ProductId text before its first underscore, so
										// "ABC_1" looks up "ABC". The lookup result's group value
										// is parsed as the per-unit multiple.
										GroupData benefitType = dbData.GetBenefitTypeAndUnitValue(benefit.ProductId.Split('_')[0]);

										// get the unit value from here
										long unitValue = 0;
										decimal unitMultiple = 0;
										if (benefitType != null)
										{
											// If group is not a number, TryParse leaves the
											// multiple at 0, the unit value stays 0, and no amount
											// row is shown.
											decimal.TryParse(benefitType.group, out unitMultiple);
											// Units times the multiple, truncated to a whole
											// number by the cast. For example, 5 units with a
											// multiple of 1000 gives 5000, shown as $5,000.00.
											unitValue = (long)(benefit.BenefitAmount * unitMultiple);
										}

										// Values of 0 or 1 are not shown, which covers a failed
										// lookup or parse.
										if (unitValue > 1)
										{
											strQuestions.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + unitValue.ToString("C2") + "</td><td></td></tr>", "label"));
										}
									}
								}
								else
								{									
									// Non-copiable benefits are handled here. Non-BRIVOLIO rows
									// show one premium column, and BRIVOLIO rows show four mode
									// columns.
									if (applicationName != "BRIVOLIO")
									{
										if (anyAdditionalPolicies == 0)
										{
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + "</font></td><td style='text-align:right'><font>" + benefit.Premium.ToString("C2") + "</font></td></tr>", "label"));
										}
										else
										{
											// The dependent number is printed first and then
											// incremented for the next priced benefit of this
											// product.
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + " for Dependent " + multipleIndividualsCount.ToString() + " </font></td><td><font>" + benefit.Premium.ToString("C2") + "</font></td></tr>", "label"));
											multipleIndividualsCount++;
										}

										if (benefit.BenefitType.ToString() == "F")
										{
											strQuestions.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + benefit.BenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
										}
										if (benefit.BenefitType.ToString() == "U")
										{
											GroupData benefitType = dbData.GetBenefitTypeAndUnitValue(benefit.ProductId.Split('_')[0]);

										    // get the unit value from here
										    long unitValue = 0;
										    decimal unitMultiple = 0;
										    if (benefitType != null)
										    {
										        decimal.TryParse(benefitType.group, out unitMultiple);
										        unitValue = (long)(benefit.BenefitAmount * unitMultiple);
										    }
										    if (unitValue > 1)
											{
												strQuestions.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + unitValue.ToString("C2") + "</td><td></td></tr>", "label"));
											}
										}
										string displayName = "";
										// Each non-empty extension key adds its own row. The
										// description is looked up by coverage id, key position 1
										// to 4, key value and issue state.
										if (benefit.ExtKey1 != "" && benefit.ExtKey1 != null)
										{
											displayName = dbData.GetKeyDefDescription(benefit.ProductId, 1, benefit.ExtKey1, policyXML.PolicyControl.IssueState);
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
										}
										if (benefit.ExtKey2 != "" && benefit.ExtKey2 != null)
										{
											displayName = dbData.GetKeyDefDescription(benefit.ProductId, 2, benefit.ExtKey2, policyXML.PolicyControl.IssueState);
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
										}

										if (benefit.ExtKey3 != "" && benefit.ExtKey3 != null)
										{
											displayName = dbData.GetKeyDefDescription(benefit.ProductId, 3, benefit.ExtKey3, policyXML.PolicyControl.IssueState);
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
										}
										if (benefit.ExtKey4 != "" && benefit.ExtKey4 != null)
										{
											displayName = dbData.GetKeyDefDescription(benefit.ProductId, 4, benefit.ExtKey4, policyXML.PolicyControl.IssueState);
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
										}
									}
									else
									{
										//Code added to assign selected plan for BRIVOLIO I&II
										string selectedPlan = (dbPolicy.CategoryID == "14" && benefit.ProductId.Contains("UITIR")) ? selectedPlanName : null;

										// A coverage that is not modalized shows its annual
										// premium in all four mode columns. Modalized coverages
										// show each mode's own premium.
										var isPolicyModalizedBRIVOLIO1Plan1 = dbData.CheckIfModalizedByProductAndCoverageId(dbPolicy.ProductCode, benefit.ProductId);
										if (!isPolicyModalizedBRIVOLIO1Plan1)
										{
											strQuestions.Add(new Tuple<string, string>("<tr><td>" + benefit.ProductDesc + "</td><td style=\"text-align:right\"> " + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td></tr>", "label"));
										}
										else
										{
											strQuestions.Add(new Tuple<string, string>("<tr><td>" + benefit.ProductDesc + " " + selectedPlan + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.SemiAnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.QuarterlyPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.MonthlyPremium.ToString("C2") + "</td></tr>", "label"));
										}

										if (benefit.BenefitType.ToString() == "F")
										{											
											strQuestions.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + benefit.BenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
										}
										if (benefit.BenefitType.ToString()== "U")
										{
											GroupData benefitType = dbData.GetBenefitTypeAndUnitValue(benefit.ProductId.Split('_')[0]);

										    // get the unit value from here
										    long unitValue = 0;
										    decimal unitMultiple = 0;
										    if (benefitType != null)
										    {
										        decimal.TryParse(benefitType.group, out unitMultiple);
										        unitValue = (long)(benefit.BenefitAmount * unitMultiple);
										    }
										    if (unitValue > 1)
											{								
												strQuestions.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + unitValue.ToString("C2") + "</td><td></td></tr>","label"));
											}
										}
										string displayName = "";
										if (benefit.ExtKey1 != "" && benefit.ExtKey1 != null)
										{
											displayName = dbData.GetKeyDefDescription(benefit.ProductId, 1, benefit.ExtKey1, policyXML.PolicyControl.IssueState);
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
										}
										if (benefit.ExtKey2 != "" && benefit.ExtKey2 != null)
										{
											displayName = dbData.GetKeyDefDescription(benefit.ProductId, 2, benefit.ExtKey2, policyXML.PolicyControl.IssueState);
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
										}

										if (benefit.ExtKey3 != "" && benefit.ExtKey3 != null)
										{
											displayName = dbData.GetKeyDefDescription(benefit.ProductId, 3, benefit.ExtKey3, policyXML.PolicyControl.IssueState);
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
										}
										if (benefit.ExtKey4 != "" && benefit.ExtKey4 != null)
										{
											displayName = dbData.GetKeyDefDescription(benefit.ProductId, 4, benefit.ExtKey4, policyXML.PolicyControl.IssueState);
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
										}
									}
								}

								// The non-BRIVOLIO total is the sum of the single premium column.
								if (applicationName != "BRIVOLIO")
								{
									totalPremium += benefit.Premium;
								}
								else
								{
									// For BRIVOLIO, totalPremium holds the Monthly Bank Draft column
									// total, not an overall sum. Coverages that are not modalized
									// add their annual premium to every mode, matching the row
									// shown above.
									var isPolicyModalizedBRIVOLIO1Plan1 = dbData.CheckIfModalizedByProductAndCoverageId(dbPolicy.ProductCode, benefit.ProductId);
									// This check must give the same answer as the one used when
									// the row was built, so that the totals match the displayed
									// columns.
									if (isPolicyModalizedBRIVOLIO1Plan1)
									{
										brivolioAnnualTotal += benefit.AnnualPremium;
										brivolioSemiAnnualTotal += benefit.SemiAnnualPremium;
										brivolioQuarterlyTotal += benefit.QuarterlyPremium;
										// For example, a modalized coverage with monthly 40.00
										// adds 40.00 here. A non-modalized coverage with annual
										// 120.00 adds 120.00 to every column, including the
										// monthly one.
										totalPremium += benefit.MonthlyPremium;
									}
									else
									{
										brivolioAnnualTotal += benefit.AnnualPremium;
										brivolioSemiAnnualTotal += benefit.AnnualPremium;
										brivolioQuarterlyTotal += benefit.AnnualPremium;
										totalPremium += benefit.AnnualPremium;
									}
								}
							}
						}
					}

					// Copiable products already merged the spouse premiums into the applicant rows
					// above, so this section runs only for non-copiable products on a policy with
					// a spouse.
					if (policyXML.PolicyControl.Spouse == "True" && !isCategoryCopiable)
					{
						// by policy
						if (dbPolicy.BenefitInfoForSpouse != null)
						{
							// This spacer row always spans two columns, even in the five-column
							// BRIVOLIO table.
							strQuestions.Add(new Tuple<string, string>("<tr><td colspan=2>&nbsp;</td>", "label"));
							if (applicationName != "BRIVOLIO")
							{
								strQuestions.Add(new Tuple<string, string>("<tr><td colspan=2><b>Applicant 2/Spouse</b></td>", "label"));
							}
							else
							{
								strQuestions.Add(new Tuple<string, string>("<tr><td colspan=5><b>Applicant 2/Spouse</b></td>", "label"));
							}

							if (applicationName == "BRIVOLIO")
							{
								// Same plan-name lookup as for the applicant, but keyed on the
								// spouse's benefit amounts. It overwrites selectedPlanName for the
								// spouse rows that follow.
								if (!unlindividualPlans.Contains(policy.category_id))
								{
									selectedPlanName = brivolioValues.Where(p => p.benefitAmount == dbPolicy.BenefitInfoForSpouse[0].BenefitAmount.ToString()).Select(p => p.selectedPlan).FirstOrDefault();
									strQuestions.Add(new Tuple<string, string>("<tr><td colspan=2><b>" + selectedPlanName + "</b></td>", "label"));
								}
								else if (dbPolicy.CategoryID == "14")
								{
									selectedPlanName = brivolioValues.Where(p => p.benefitAmount == dbPolicy.BenefitInfoForSpouse[1].BenefitAmount.ToString()).Select(p => p.selectedPlan).FirstOrDefault();
								}
							}

							foreach (var benefit in dbPolicy.BenefitInfoForSpouse)
							{
								if (benefit.Premium > 0.0m)
								{
									if (applicationName != "BRIVOLIO")
									{
										strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + "</font></td><td style='text-align:right'><font>" + benefit.Premium.ToString("C2") + "</font></td></tr>", "label"));
									}
									else 
									{
										// As for the applicant rows, the plan name is attached
										// only to category 14 UITIR coverages.
										string selectedPlan = (dbPolicy.CategoryID == "14" && benefit.ProductId.Contains("UITIR")) ? selectedPlanName : null;

										var isPolicyModalizedBRIVOLIO1Plan1 = dbData.CheckIfModalizedByProductAndCoverageId(dbPolicy.ProductCode, benefit.ProductId);
										if (!isPolicyModalizedBRIVOLIO1Plan1)
										{
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + "</font></td><td style=\"text-align:right\"><font>" + benefit.AnnualPremium.ToString("C2") + "</font></td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.AnnualPremium.ToString("C2") + "</td></tr>", "label"));
										}
										else
										{
											strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + benefit.ProductDesc + " " + selectedPlan + "</font></td><td style=\"text-align:right\"><font>" + benefit.AnnualPremium.ToString("C2") + "</font></td><td style=\"text-align:right\">" + benefit.SemiAnnualPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.QuarterlyPremium.ToString("C2") + "</td><td style=\"text-align:right\">" + benefit.MonthlyPremium.ToString("C2") + "</td></tr>", "label"));
										}
									}

									// The benefit amount rows and the extension key rows below are
									// shared by both application types in the spouse section.
									if (benefit.BenefitType.ToString() == "F")
									{								
										strQuestions.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + benefit.BenefitAmount.ToString("C2") + "</td><td></td></tr>", "label"));
									}

									if (benefit.BenefitType.ToString() == "U")
									{
										GroupData benefitType = dbData.GetBenefitTypeAndUnitValue(benefit.ProductId.Split('_')[0]);

										// get the unit value from here
										long unitValue = 0;
										decimal unitMultiple = 0;
										if (benefitType != null)
										{
											decimal.TryParse(benefitType.group, out unitMultiple);
											unitValue = (long)(benefit.BenefitAmount * unitMultiple);
										}

										if (unitValue > 1)
										{
											strQuestions.Add(new Tuple<string, string>("<tr><td>Benefit Amount:" + unitValue.ToString("C2") + "</td><td></td></tr>", "label"));
										}
									}

									string displayName = "";
									if (benefit.ExtKey1 != "" && benefit.ExtKey1 != null)
									{
										// Any "_spouse" text is removed from the coverage id
										// before the key lookup, so "XYZ_spouse" is looked up as
										// "XYZ".
										displayName = dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 1, benefit.ExtKey1, policyXML.PolicyControl.IssueState);
										strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
									}
									if (benefit.ExtKey2 != "" && benefit.ExtKey2 != null)
									{
										displayName = dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 2, benefit.ExtKey2, policyXML.PolicyControl.IssueState);
										strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
									}

									if (benefit.ExtKey3 != "" && benefit.ExtKey3 != null)
									{
										displayName = dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 3, benefit.ExtKey3, policyXML.PolicyControl.IssueState);
										strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
									}
									if (benefit.ExtKey4 != "" && benefit.ExtKey4 != null)
									{
										displayName = dbData.GetKeyDefDescription(benefit.ProductId.Replace("_spouse", ""), 4, benefit.ExtKey4, policyXML.PolicyControl.IssueState);
										strQuestions.Add(new Tuple<string, string>("<tr><td><font>" + displayName + "</font></td><td></td></tr>", "label"));
									}
									// The non-BRIVOLIO spouse premium joins the single running
									// total. BRIVOLIO spouse amounts stay separate until the final
									// row.
									if (applicationName != "BRIVOLIO")
									{
										totalPremium += benefit.Premium;
									}
									else
									{
										// Spouse BRIVOLIO amounts are kept in separate per-mode totals
										// and added to the applicant totals only at the end.
										brivolioAnnualSpouseTotal += benefit.AnnualPremium;
										brivolioSemiAnnualSpouseTotal += benefit.SemiAnnualPremium;
										brivolioQuarterlyspouseTotal += benefit.QuarterlyPremium;
										brivolioMonthlySpouseTotal += benefit.MonthlyPremium;
									}
								}
							}
						}
						else if (dbPolicy.ModePremiumSP != null)
						{
							// Convert.ToDecimal throws on text it cannot parse, which would empty
							// the page through the catch block.
							strQuestions.Add(new Tuple<string, string>("<tr><td>Spouse Premium</td><td>" + Convert.ToDecimal(dbPolicy.ModePremiumSP).ToString("C") + "</td></tr>", "label"));
							totalPremium += Convert.ToDecimal(dbPolicy.ModePremiumSP);
						}
					}
				}

				// These are reset before use; only the BRIVOLIO branch below reads them.
				annualPremium = 0.0m;
				semiAnnualPremium = 0.0m;
				quarterlyPremium = 0.0m;
				monthlyPremium = 0.0m;

				if (applicationName == "BRIVOLIO")
				{
					// Each mode column total is the applicant total plus the spouse total. The
					// monthly column uses totalPremium, which holds the applicant's monthly sum in
					// BRIVOLIO. For example, applicant monthly 40.00 and spouse monthly 25.00 gives
					// $65.00.
					annualPremium = brivolioAnnualTotal + brivolioAnnualSpouseTotal;
					semiAnnualPremium = brivolioSemiAnnualTotal + brivolioSemiAnnualSpouseTotal;
					quarterlyPremium = brivolioQuarterlyTotal + brivolioQuarterlyspouseTotal;
					monthlyPremium = totalPremium + brivolioMonthlySpouseTotal;					

					// This row closes the table opened in the BRIVOLIO header. The closing note that
					// follows is a "header" row outside the table.
					strQuestions.Add(new Tuple<string, string>("<tr><td><b><b>Total Premium</b></b></td><td style=\"text-align:right\"><b>" + annualPremium.ToString("C2") + "</b></td><td style=\"text-align:right\"><b>" + semiAnnualPremium.ToString("C2") + "</b></td><td style=\"text-align:right\"><b>" + quarterlyPremium.ToString("C2") + "</b></td><td style=\"text-align:right\"><b>" + monthlyPremium.ToString("C2") + "</b></td></tr></table>", "label"));
					strQuestions.Add(new Tuple<string, string>("<i>Congratulations on your wise choice of selecting Northwind Assurance Group. Please refer to our sales brochure for a complete description of the plan benefits, including exclusions and limitations</i>", "header"));
				}
				else
				{
					strQuestions.Add(new Tuple<string, string>("<tr><td>&nbsp;</td><td>&nbsp;</td></tr>", "label"));
					// The spacer row above and this total row end the two-column table opened
					// before the product loop.
					strQuestions.Add(new Tuple<string, string>("<tr><td><b><b>Total Premium</b></b></td><td style='text-align:right'>" + totalPremium.ToString("C2") + "</td></tr></table>", "label"));
				}

				// Each tuple becomes one object whose question_id is its list position, starting
				// at 0. Every object has section_id 1 and isVisible true.
				List<JObject> questionList = new List<JObject>();
				for (int i = 0; i < strQuestions.Count; i++)
				{
					JObject question = new JObject();
					question.Add("question_id", i);
					question.Add("section_id", 1);
					question.Add("isVisible", true);
					question.Add("question_text", strQuestions[i].Item1);
					question.Add("control_type", strQuestions[i].Item2);
					questionList.Add(question);
				}

				// The result is a compact JSON array, ordered exactly like strQuestions.
				return JsonConvert.SerializeObject(questionList, Newtonsoft.Json.Formatting.None);
			}
			catch(System.Exception)
			{
				// Any exception from the database calls, from indexing, or from null data returns
				// the empty string.
				return data;
			}
		}

		/// <summary>
		/// JObject.Parse throws when data is not a JSON object, and nothing here catches it. The
		/// parsed object is passed to SetCHSHeightAndSmoker together with each selected product's
		/// policy, and the products are processed in list order.
		/// </summary>
		public static void SetELRATIAValues(string data,PortalOutputPolicy policyXML,DRABEVODatabase dbData, List<products> selectedProducts)
		{
			JObject json = JObject.Parse(data);
			foreach (var product in selectedProducts)
			{
				var dbPolicy = PolicyXMLHelper.GetPolicyByProduct(product.product_code, policyXML);
				SetCHSHeightAndSmoker(json,dbPolicy,product.product_code, dbData, policyXML);
			}

		}

    }
}
