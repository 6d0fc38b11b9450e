/*
 * Shows the agent's saved quotes and policies in an HTML page and handles the JSON messages that
 * page sends back. The HTML constructor registers the page under the "quotelist" callback key, and
 * processCallback then dispatches each message by its "action" field: submit a saved policy,
 * delete a quote, open a policy PDF, or, for any other action, reopen a saved quote on the
 * products page. LoadProductsPage rebuilds shared app state (selected products, benefits, policy
 * data) from the decrypted quote and policy, fills placeholder tokens in the products HTML
 * template with JSON, and navigates there. GetSavedPolicies builds the HTML label and status
 * buttons for each saved policy row. After a successful submit or delete, the list is refreshed by
 * sending a "quotelist" action through a new MenuPage.
 */
using TelraNo;
using MobileAgentPortal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAgentPortal
{
	public class QuoteListPage : ContentPage
	{
		public QuoteListPage()
		{
		}

		/// <summary>
		/// Prepares the list page from already-rendered HTML: inserts the header logo, resets the
		/// menu, and binds this page to the "quotelist" callback so that script messages reach
		/// processCallback.
		/// </summary>
		public QuoteListPage(string html)
		{
			html = DRABEVOApp.SetLogoImageInHeader(html);

			PolicyXMLHelper.ResetMenu(DRABEVOApp.ScreensNavigation, DRABEVOApp.DeviceType);
			DRABEVOApp.PageCallback.SetPageCallback(html, this, "quotelist");

			// Clears any pending script calls left over from the previous page.
			DRABEVOApp.JSCalls = string.Empty;
		}

		/// <summary>
		/// Entry point for messages from the page's script; data must be a JSON object with an
		/// "action" string. Being async void, exceptions that escape the handled blocks are not
		/// returned to the caller.
		/// </summary>
		public async void processCallback(string data)
		{
			JObject JSON = JObject.Parse(data);
			string action = (string)JSON["action"];
			// Submission reads SavedPolicyId as a number (cast to long). Failure is tracked in
			// submitted so that the list refresh below runs only on success.
			if(action == "SubmitPolicy")
			{
				bool submitted = true;
				try
				{
					PolicyXMLHelper.ShowActivityIndicator(true, this);
					await PolicyXMLHelper.SubmitPolicy((long) JSON["SavedPolicyId"], DRABEVOApp.DatabaseSavedData, DRABEVOApp.AgentInfo, DRABEVOApp.ShowLastPage, DRABEVOApp.RestService, DRABEVOApp.LoginService);
					PolicyXMLHelper.ShowActivityIndicator(false, this);
				}

				catch (Exception ex)
				{
					// The indicator is hidden before the connectivity check so the spinner does
					// not stay up while the alert is built.
					PolicyXMLHelper.ShowActivityIndicator(false, this);
					submitted = false;

					bool isOnline = false;
					// Connectivity decides which message the user sees: when offline, the failure
					// is treated as expected and is not logged.
					isOnline = await DRABEVOApp.RestService.isOnline();

					Device.BeginInvokeOnMainThread(() =>
					{
						if (isOnline)
						{
							// A session timeout is recognised only by this text inside the
							// exception message; any other text gets the generic submit error.
							if (ex.Message.Contains("Session expired."))
							{
								this.DisplayAlert("Session Expired", ex.Message, "OK");
							}
							else
							{
								this.DisplayAlert("Submit Policy Error", "There was an error submitting the policy.", "OK");
							}
							DRABEVOApp.LogMessage(Constants.LogMsgType.Error, ex.Message, DRABEVOApp.Agent);
						}
						else
						{
							this.DisplayAlert("Submit Policy Error", "You appear to be offline right now. However your application was saved. Please reconnect to the internet to submit. Thank you for your business!", "OK");
						}
					});
				}
				if (submitted)
				{
					// Refresh Policy List after submit
					var navig = new JObject();
					// Reloads the list by routing a "quotelist" action through MenuPage, the same
					// path the menu uses to open this page.
					navig.Add("action", "quotelist");
					MenuPage menu = new MenuPage();
					menu.processCallback(navig.ToString());
				}

			}
			else if (action == "DeleteQuote")
			{
				bool ok = true;
				try
				{
					// Deletion is synchronous, so any database exception lands directly in the
					// catch below.
					this.DeleteQuote(data);
				}

				catch (Exception ex)
				{
					PolicyXMLHelper.ShowActivityIndicator(false, this);

					ok = false;
					Device.BeginInvokeOnMainThread(() =>
					{
						this.DisplayAlert("Delete Policy Error", "There was an error deleting the policy.", "OK");
						// The agent code is logged here, while the submit path logs
						// DRABEVOApp.Agent.
						DRABEVOApp.LogMessage(Constants.LogMsgType.Error, ex.Message, DRABEVOApp.AgentInfo.AgentCode);
					});
				}
				if (ok)
				{
					// Refresh Policy List after delete
					var navig = new JObject();
					navig.Add("action", "quotelist");
					MenuPage menu = new MenuPage();
					menu.processCallback(navig.ToString());
				}
			}
			else if (action == "ViewPDF")
			{
				PolicyXMLHelper.ShowActivityIndicator(true, this);
				// Here SavedPolicyId is read as a string and passed to the PDF service.
				ViewPDFResponse res = await DRABEVOApp.RestService.ProcessGetPDFAsync((string)JSON["SavedPolicyId"]);
				PolicyXMLHelper.ShowActivityIndicator(false, this);

				// A PDF is opened only when the service reports success and returns a non-empty
				// path. Otherwise the service's exception message is shown under a "Still
				// Processing" title.
				if (res.Success && res.path != "")
				{
					Device.OpenUri(new Uri(res.path));
				}
				else
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						this.DisplayAlert("Still Processing", res.ExceptionMessage, "OK");
					});
				}
			}
			else
			{
				//open save quote
				this.LoadProductsPage(data);
			}
		}

		/// <summary>
		/// Expands each dependent benefit field into one or more JSON rows for the products page.
		/// Every row carries the source id, the control type, a starting question_value of
		/// MIN_ISSUE_AMT_WEB, and a running amt counter (1, 2, 3...). "select" controls become one
		/// row per allowed value, "dropdown" controls become one row with max_value and increment,
		/// and any other type becomes one plain row.
		/// </summary>
		private List<JObject> BuildJSONForDependentFields(IEnumerable<JObject> dependentfields, string state)
		{
			int amt = 0;
			List<JObject> result = new List<JObject>();
			List<benefit_values> bvs = new List<benefit_values>();
			foreach (JObject itm in dependentfields)
			{
				JObject newitem = new JObject();
				newitem.Add("id", itm["id"]);
				// The control type is lowercased and stripped of "dynamic_", then reduced to its
				// third slash-separated segment. For example, "Dynamic_a/b/Select" gives "select"
				// and sets dynamic to "true". A value with fewer than three segments gives an
				// empty type, which falls to the default case.
				string type = ((string)itm["CONTROL_TYPE"]).ToLower().Replace("dynamic_", "");
				if (((string)itm["CONTROL_TYPE"]).ToLower().StartsWith("dynamic_"))
				{
					newitem.Add("dynamic", "true");
				}
				type = ((type.Split('/').Length >= 3) ? type.Split('/')[2] : string.Empty);
				newitem.Add("type", type);
				newitem.Add("question_name", "");
				newitem.Add("display_name", "");
				newitem.Add("question_value", itm["MIN_ISSUE_AMT_WEB"]);
				newitem.Add("amt", ++amt);
				// A "config" increment rule takes its value list from the benefit_values table for
				// this coverage and state instead of computing a range.
				if (((string)itm["INCREMENT_USE"])?.Trim().ToLower() == "config")
				{
					bvs = DRABEVOApp.Database.GetBenefitValues(((string)itm["COVERAGE_ID"]).Trim(), state).ToList();
				}

				switch (type)
				{
					case "select":
						if (((string)itm["INCREMENT_USE"])?.Trim().ToLower() == "config")
						{
							foreach (benefit_values bv in bvs)
							{
								JObject newitemCopy = JObject.FromObject(newitem);
								newitemCopy["question_value"] = bv.value;
								newitemCopy["display_name"] = bv.value;
								result.Add(newitemCopy);
							}
						}
						else
						{
							// Builds a numeric range from min to max, stepping by
							// VALUE_OF_BEN_UNIT. With VALUE_TYPE "U", min and max count units and
							// are first multiplied by the unit size: min 1, max 3 and unit 1000
							// give 1000, 2000, 3000. Without "U", min 5000, max 10000 and unit
							// 2500 give 5000, 7500, 10000.
							int n = 0;
							int min = (int)itm["MIN_ISSUE_AMT_WEB"];
							int max = (int)itm["MAX_ISSUE_AMT_WEB"];
							int increment = 1;
							if (((string)itm["VALUE_TYPE"]).Trim() == "U")
							{
								increment = (int)itm["VALUE_OF_BEN_UNIT"];
								min = min * increment;
								max = max * increment;
							}
							for (n = min;
								n <= max;
								n = n + (int)itm["VALUE_OF_BEN_UNIT"])
							{
								JObject newitemCopy = JObject.FromObject(newitem);
								newitemCopy["question_value"] = n;
								result.Add(newitemCopy);
							}
						}
						break;
					case "dropdown":
						newitem.Add("max_value", itm["MAX_ISSUE_AMT_WEB"]);
						newitem.Add("increment", itm["VALUE_OF_BEN_UNIT"]);
						result.Add(newitem);
						break;
					default:
						result.Add(newitem);
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Reopens a saved quote, whose id comes from the "ID" field, on the products page. Any
		/// saved policy for the quote replaces DRABEVOApp.PolicyXML. When none exists, PolicyXML
		/// must already hold an entry, because later steps index PolicyXML[0] and its NameInfo
		/// unconditionally.
		/// </summary>
		public void LoadProductsPage(string data)
		{
			JObject JSON = JObject.Parse(data);
			int savedQuoteId = (int)JSON["ID"];
			SavedQuotes SQ = DRABEVOApp.DatabaseSavedData.GetSavedQuote(savedQuoteId);
			JObject Quotejson = null;
			string requestData = string.Empty;
			if (SQ != null)
			{
				// Saved quotes are stored encrypted with the login key and must be decrypted with
				// the same key before parsing.
				requestData = Crypto.Decrypt(SQ.data, DRABEVOApp.LoginKey);
				Quotejson = JObject.Parse(requestData);
			}

			// These shared lists are emptied first, so they reflect only the opened quote, or stay
			// empty when the quote is not found.
			DRABEVOApp.SelectedProducts.Clear();
			DRABEVOApp.BenefitsList.Clear();

			if (Quotejson != null)
			{
				JsonConvert.PopulateObject(Quotejson["selected_products"].ToString(), DRABEVOApp.SelectedProducts);
				// Sorted by category_order, then product_order. This order drives the order of the
				// per-product benefit JSON appended below.
				DRABEVOApp.SelectedProducts = DRABEVOApp.SelectedProducts.OrderBy(o => o.category_order).ThenBy(t => t.product_order).ToList();

				if (Quotejson["QuoteBenefitsList"] != null)
				{
					JsonConvert.PopulateObject(Quotejson["QuoteBenefitsList"].ToString(), DRABEVOApp.BenefitsList);
				}
			}
			string result = new Config().GetHtml("products");
			if (DRABEVOApp.IsGlobalAgent())
			{
				// The template's DisplayGlobal() call becomes the literal 'none' for global agents
				// and an empty string for everyone else.
				result = result.Replace("DisplayGlobal()", "'none'");
			}
			else
			{
				result = result.Replace("DisplayGlobal()", "''");
			}

			long savePolicyId = DRABEVOApp.DatabaseSavedData.GetSavePolicyId(savedQuoteId);

			if (savePolicyId > 0)
			{
				savedPolicies sp = DRABEVOApp.DatabaseSavedData.GetSavedPolicy(savePolicyId);

				PortalOutputPolicy po = new PortalOutputPolicy();
				JsonConvert.PopulateObject(Crypto.Decrypt(sp.data, DRABEVOApp.LoginKey), po);
				DRABEVOApp.PolicyXML.Clear();
				DRABEVOApp.PolicyXML.Add(po);

				// Both NameInfo[0] and NameInfo[1] are read here, so the stored policy must
				// contain at least two name entries.
				result = ProductsPageHelper.PopulateNameInfo(
					po.NameInfo[0].FirstName + " " + po.NameInfo[0].LastName,
					(int)Math.Floor(po.NameInfo[0].IssueAge),
					po.NameInfo[1].FirstName + " " + po.NameInfo[1].LastName,
					(int)Math.Floor(po.NameInfo[1].IssueAge),
					DRABEVOApp.PolicyXML[0].PolicyControl.IssueState,
					result,
					DRABEVOApp.PolicyXML[0]);
			}		

			string quoteIssueState = (Quotejson == null? string.Empty : (string)Quotejson["lblState"]);
			if (DRABEVOApp.ApplicationName == "BRIVOLIO")
			{
				// Matches the issue state against the pipe-separated codes in the literal; the
				// trailing pipe also adds an empty entry to that list.
				if ("VA|".Split('|').ToList().Any(a => a.Equals(DRABEVOApp.PolicyXML[0].PolicyControl.IssueState)))
				{
					string formNumberBRIVOLIODisplay = DRABEVOApp.Database.GetApplFormByStateProductCode(DRABEVOApp.PolicyXML[0].PolicyControl.IssueState, DRABEVOApp.PolicyXML[0].Policies[0].ProductCode);
					Xamarin.Forms.Application.Current.Properties["FormNumber"] = formNumberBRIVOLIODisplay;
				}
			}
			ProductsByAgentState[] prodByAgtStateList = null;
			// Chooses the future-effective-date query when the issue date is more than 93 and at
			// most 184 days after today. The last argument is true only when the issue date falls
			// in the birth month before the birthday. For example, birth on 20 March with issue on
			// 10 March gives true, while issue on 25 March or in April gives false.
			if ((DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate - DateTime.Now.Date).Days > 93 && (DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate - DateTime.Now.Date).Days <= 184)
			{
				prodByAgtStateList = DRABEVOApp.Database.GetMedSupProductsByStateAgeFutureEffDate(
				quoteIssueState,
				DRABEVOApp.PolicyXML[0].NameInfo[0].IssueAge,
				DRABEVOApp.PolicyXML[0].NameInfo[0].AppAge,
				(DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate.Month == DRABEVOApp.PolicyXML[0].NameInfo[0].BirthDate.Value.Month && DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate.Day < DRABEVOApp.PolicyXML[0].NameInfo[0].BirthDate.Value.Day)).ToArray();
			}
			else
			{
				prodByAgtStateList = DRABEVOApp.Database.GetProductsByStateAge(
				quoteIssueState,
				DRABEVOApp.PolicyXML[0].NameInfo[0].IssueAge,
				DRABEVOApp.PolicyXML[0].NameInfo[0].AppAge,
				(DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate.Month == DRABEVOApp.PolicyXML[0].NameInfo[0].BirthDate.Value.Month && DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate.Day < DRABEVOApp.PolicyXML[0].NameInfo[0].BirthDate.Value.Day)).ToArray();
			}

            var macra = DRABEVOApp.Database.GetConfigConstants("MACRA");

		    if (macra != null)
		    {
		        var btLst = prodByAgtStateList.ToList();
                // EX_PROD holds pipe-separated product code fragments. The filter applies only to
                // insureds whose birth date is on or after MACRA_DATE; a null birth date fails the
                // comparison and leaves the list untouched.
                List<string> exemptedProds = macra.Where(a => a.const_name.ToUpper() == "EX_PROD").FirstOrDefault()?.const_value.Split('|').ToList();
                if (exemptedProds != null)
                {
                    DateTime macraDate = Convert.ToDateTime(macra.Where(a => a.const_name.ToUpper() == "MACRA_DATE").FirstOrDefault()?.const_value);
                    if (
                        DRABEVOApp.PolicyXML[0].NameInfo[0].BirthDate >= macraDate)
                    {

                        foreach (var ep in exemptedProds)
                        {
                            // Only the first product whose code contains the fragment is removed
                            // for each entry. With EX_PROD "AB" and codes AB1, AB2, XY, only AB1
                            // is dropped.
                            int i = btLst.FindIndex(a => a.product_code.Contains(ep));
                            if (i > -1)
                                btLst.RemoveAt(i);

                            prodByAgtStateList = btLst.ToArray();
                        }
                    }
                }
		    }
            string firstModuleJson = JsonConvert.SerializeObject(prodByAgtStateList);
			result = result.Replace("GetCategoryData()", firstModuleJson);
			// The decrypted quote is wrapped as a one-element JSON array; with no quote this
			// becomes "[]".
			result = result.Replace("GetSaveQuoteData()", "[" + requestData + "]");
			string savedFlds = "";
			string spFlds = "";
			List<string> prodArry = new List<string>();

			foreach (products prd in DRABEVOApp.SelectedProducts)
			{
				prodArry.Add(prd.product_code);
			}

			foreach (string elem in prodArry)
			{
				// Each selected product adds one primary-applicant benefit array and one
				// second-applicant array, except the "none" placeholder.
				if (elem != "none")
				{
					string result1 = "";
					string sResult = "";

					List<JObject> cBenefits;
                    // The payment mode defaults to Monthly unless the quote stored a "Modal
                    // Select" value.
                    string modalSelected = "Monthly";
					if (Quotejson != null && Quotejson["Modal Select"] != null)
					{
						modalSelected = (string)Quotejson["Modal Select"];
					}

					// The third argument selects the applicant: 0 loads benefits for the first
					// applicant here and 1 loads them for the second below.
					cBenefits = DRABEVOApp.Database.GetBenefits(elem, DRABEVOApp.PolicyXML[0].PolicyControl.IssueState, 0, modalSelected, DRABEVOApp.PolicyXML[0], DRABEVOApp.ChildBenefits, DRABEVOApp.Agent);
					List<JObject> dependentFields;
					if(cBenefits == null)
					{
						dependentFields = new List<JObject>();
					}
					else
					{
						dependentFields = cBenefits.Where(itm => (string)itm["isDependent"] == "true").ToList();
					}
					// Dependent fields are taken out, expanded, and re-inserted as one block right
					// after the last benefit whose id equals the text before the first underscore
					// of a dependent id. For example, with dependents "B1_x" and "B2_y" and B1 at
					// index 4, the whole block goes in at index 5. Only the first dependent with a
					// matching parent places the block; if none matches, the rows are not
					// re-inserted.
					if (dependentFields != null && dependentFields.Count() > 0)
					{
						cBenefits.RemoveAll(itm => (string)itm["isDependent"] == "true");
						List<JObject> ToInsert = BuildJSONForDependentFields(dependentFields, quoteIssueState);
						string jsonTest = JsonConvert.SerializeObject(ToInsert, Formatting.None);

						bool moved = false;
						foreach (JObject jitm in ToInsert)
						{
							string idOfField = ((string)jitm["id"]).Split('_')[0];
							int mainIndex = cBenefits.FindLastIndex(itm => (string)itm["id"] == idOfField);
							if (mainIndex >= 0 && (moved != true))
							{
								cBenefits.InsertRange(mainIndex + 1, ToInsert);
								moved = true;
							}
						}
					}

					List<JObject> cBenefits1 = new List<JObject>();
					bool IsProductAvailableForSecondState=false;
					var sState = DRABEVOApp.PolicyXML[0].PolicyControl.IssueState;
					var prod = ((System.String)elem).ToString();
					var productsByAgentState = DRABEVOApp.Database.GetProductsByStateProductCode(sState, prod).ToArray();
					// Eligibility for the second applicant uses the first matching product row's
					// age limits and the rounded AppAge. Math.Round rounds halves to even by
					// default, so 64.5 becomes 64 and 65.5 becomes 66.
					int MaxAge = Convert.ToInt16(productsByAgentState[0].max_age);

					if (Convert.ToInt16(productsByAgentState[0].min_age) <= Math.Round(DRABEVOApp.PolicyXML[0].NameInfo[1].AppAge) && MaxAge >= Math.Round(DRABEVOApp.PolicyXML[0].NameInfo[1].AppAge))

					{
						IsProductAvailableForSecondState = true;
					}

					if (IsProductAvailableForSecondState)
					{
						cBenefits1 = DRABEVOApp.Database.GetBenefits(elem, DRABEVOApp.PolicyXML[0].PolicyControl.IssueState, 1, modalSelected, DRABEVOApp.PolicyXML[0], DRABEVOApp.ChildBenefits, DRABEVOApp.Agent);
						List<JObject> dependentFields1;
						if (cBenefits1 == null)
						{
							dependentFields1 = new List<JObject>();
						}
						else
						{
							dependentFields1 = cBenefits1.Where(itm => (string)itm["isDependent"] == "true").ToList();
						}
						if (dependentFields1 != null && dependentFields1.Count() > 0)
						{
							cBenefits1.RemoveAll(itm => (string)itm["isDependent"] == "true");
							List<JObject> ToInsert1 = BuildJSONForDependentFields(dependentFields1, quoteIssueState);
							string jsonTest1 = JsonConvert.SerializeObject(ToInsert1, Formatting.None);

							bool moved = false;
							foreach (JObject jitm in ToInsert1)
							{
								string s1Sp = ((string)jitm["id"]).Split('_')[0];
								int mainIndex = cBenefits1.FindLastIndex(itm => (string)itm["id"] == s1Sp);
								if (mainIndex >= 0 && (moved != true))
								{
									cBenefits1.InsertRange(mainIndex + 1, ToInsert1);
									moved = true;
								}
							}
						}
						// Second-applicant fields get an "_spouse" id suffix and a "Second
						// Applicant - " description prefix so they stay distinct from the first
						// applicant's fields of the same product.
						foreach (JObject spprod in cBenefits1)
						{
							JObject spItem = spprod;
							spItem["id"] = ((string)spItem["id"]) + "_spouse";
							spprod["desc"] = "Second Applicant - " + ((string)spprod["desc"]);
						}
						// For product codes starting with MSG or MSC, the second applicant's
						// eligibility is checked against the product lists. For some 1955 birth
						// dates, this can remove the "spouse" field from the first applicant's
						// benefits.
						if (elem.StartsWith("MSG") || elem.StartsWith("MSC"))
						{
							if (DRABEVOApp.PolicyXML[0].NameInfo[1].AppAge > 0)
							{
								IEnumerable<ProductsByAgentState> mgsAgtState = null;
								if ((DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate - DateTime.Now.Date).Days > 93
									&& (DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate - DateTime.Now.Date).Days <= 184)
								{
									mgsAgtState = DRABEVOApp.Database.GetMedSupProductsByStateAgeFutureEffDate(
									DRABEVOApp.PolicyXML[0].PolicyControl.IssueState,
									DRABEVOApp.PolicyXML[0].NameInfo[1].IssueAge,
									DRABEVOApp.PolicyXML[0].NameInfo[1].AppAge,
									(DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate.Month == DRABEVOApp.PolicyXML[0].NameInfo[0].BirthDate.Value.Month && DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate.Day < DRABEVOApp.PolicyXML[0].NameInfo[0].BirthDate.Value.Day)).ToArray();
								}
								else
								{
									mgsAgtState = DRABEVOApp.Database.GetMedSupProductsByStateAge(DRABEVOApp.PolicyXML[0].PolicyControl.IssueState, DRABEVOApp.PolicyXML[0].NameInfo[1].AppAge, false);
								}
								if (mgsAgtState.Where(p => p.product_code == elem).FirstOrDefault() == null)
								{
									//not in result list, if spouse is born in 1955 remove spouse fields.
									if (DRABEVOApp.PolicyXML[0].NameInfo[1].BirthDate >= new DateTime(1955, 1, 1) && DRABEVOApp.PolicyXML[0].NameInfo[1].BirthDate <= new DateTime(1955, 12, 31))
									{
										int index = cBenefits.FindIndex(b => b["id"].ToString().ToLower().Equals("spouse"));
										if (index > -1)
											cBenefits.RemoveAt(index);
									}
								}
								else
								{
									//it's in the list, but is spouse born in 1955 and MCII11
									if (DRABEVOApp.PolicyXML[0].NameInfo[1].BirthDate >= new DateTime(1955, 1, 1) && DRABEVOApp.PolicyXML[0].NameInfo[1].BirthDate <= new DateTime(1955, 12, 31))
									{
									    var macraC = DRABEVOApp.Database.GetConfigConstants("MACRA");

                                        if (macraC != null)
                                        {
                                            // Contains runs on the whole EX_PROD string, so any
                                            // substring match of the product code counts.
                                            if (macraC.Where(a => a.const_name.ToUpper() == "EX_PROD").FirstOrDefault()
                                                    ?.const_value.Contains(prod) == true)
                                            {
                                                int index = cBenefits.FindIndex(b => b["id"].ToString().ToLower().Equals("spouse"));
                                                if (index > -1)
                                                    cBenefits.RemoveAt(index);
                                            }
                                        }
									}
								}
							}
						}
					}
					// When the second applicant is not eligible, cBenefits1 stays empty and
					// serialises as "[]". A null cBenefits serialises as "null".
					sResult = JsonConvert.SerializeObject(cBenefits1.ToArray(), Formatting.None);
					result1 = JsonConvert.SerializeObject((cBenefits != null ? cBenefits.ToArray() : null), Formatting.None);
					// Each product prepends a comma, so two products give ",[a],[b]". The leading
					// comma is removed after the loop, and no products give "{}".
					savedFlds += "," + result1;
					spFlds += "," + sResult;
				}
			}

			if (savedFlds != "")
			{
				savedFlds = savedFlds.Substring(1, (savedFlds.Length - 1));
			}
			else
			{
				savedFlds = "{}";
			}
			if (spFlds != "")
			{
				spFlds = spFlds.Substring(1, (spFlds.Length - 1));
			}
			else
			{
				spFlds = "{}";
			}
			result = result.Replace("savedFlds", savedFlds);
			result = result.Replace("GetSpFldsCS()", spFlds);

			string QuoteInfo;
			if (prodArry.Count > 0)
			{
				// With saved products the page loads by quote id. Otherwise the name info and the
				// decrypted quote data are injected directly.
				result = result.Replace("getParameterByName('id')", savedQuoteId.ToString());
			}
			else
			{
				// With no saved products, the name list must contain both an "IN" and an "SP"
				// entry; First throws otherwise.
				PortalOutputPolicyNameInfoName pciTemp = DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "IN").First();
				PortalOutputPolicyNameInfoName sciTemp = DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "SP").First();
				result = ProductsPageHelper.PopulateNameInfo(
					pciTemp.FirstName + " " + pciTemp.LastName,
					(int)Math.Floor(pciTemp.IssueAge),
					sciTemp.FirstName + " " + sciTemp.LastName,
					(int)Math.Floor(sciTemp.IssueAge),
					DRABEVOApp.PolicyXML[0].PolicyControl.IssueState,
					result,
					DRABEVOApp.PolicyXML[0]);
				// QuoteInfo is the decrypted quote JSON, or empty when no saved quote was found.
				QuoteInfo = (SQ == null ? string.Empty : requestData);
				result = result.Replace("GetQuoteInfoData()", QuoteInfo);
			}
			var pbav = DRABEVOApp.Database.GetBenefitAddValues().ToArray();
			result = result.Replace("GetBenefitAddValues()", JsonConvert.SerializeObject(pbav, Formatting.None));
			result = result.Replace("/*Replace build chart here*/", ProductsPageHelper.GetSerializedBuildChart(DRABEVOApp.Database));
			result = result.Replace("/*Replace Med Supp Build Chart here*/", ProductsPageHelper.GetSerializedMedSuppBuildChart(DRABEVOApp.Database));
			// The zip code range is filled in only when a selected product's marketing name starts
			// with "Medi", and then only from the first such product.
			if (DRABEVOApp.SelectedProducts.Any(p =>((string)p.marketing_name).StartsWith("Medi")))
			{
				result = result.Replace("/*Replace sorted zip code range here*/", ProductsPageHelper.GetValidZipCodesRange(DRABEVOApp.SelectedProducts.First(p => ((string)p.marketing_name).StartsWith("Medi")).product_code
					, DRABEVOApp.PolicyXML[0], DRABEVOApp.Database));
			}
			// Wraps the filled template in a ProductsPage keyed by the saved quote id and
			// navigates with the device-specific helper.
			RootPage r = new RootPage(new ProductsPage(result, savedQuoteId), "Products");
			DeviceSpecificScreenNavigation.NavigateTo(r, this.Navigation);
		}

		/// <summary>
		/// Builds the rows of the saved-policy list. The returned objects carry decrypted data and
		/// HTML for their label and status. Any exception shows an alert and returns an empty list,
		/// dropping rows already processed.
		/// </summary>
		public List<savedPolicies> GetSavedPolicies(bool isOnline)
		{
			try
			{
				string key = DRABEVOApp.LoginKey;
				List<savedPolicies> sp = DRABEVOApp.DatabaseSavedData.GetSavedPolicies();

				sp = RemoveOldPolicies(90, sp);

				foreach (savedPolicies p in sp)
				{
					PortalOutputPolicy po = new PortalOutputPolicy();
					JsonConvert.PopulateObject(Crypto.Decrypt(p.data, key), po);

					// The label uses the "IN" name entry. If none exists, pci is null and the
					// resulting exception ends in the catch below.
					PortalOutputPolicyNameInfoName pci = po.NameInfo.ToList().Where(o => o.NameType == "IN").FirstOrDefault();
					String policyLabel = "Name: " + pci.FirstName.Trim() + " " + pci.LastName.Trim() + ", State:" + po.PolicyControl.IssueState;
					// The name and state are HTML-encoded before being placed inside the anchor
					// that opens the quote by quote_id.
					policyLabel = "<a href='#' onclick=OpenProductPage(" + p.quote_id.ToString() + ")>" + WebUtility.HtmlEncode(policyLabel) + "</a>";

					p.PolicyLabel = policyLabel;
					// The returned row keeps the decrypted policy JSON in place of the stored
					// ciphertext.
					p.data = Crypto.Decrypt(p.data, key);

					SavedQuotes SQ = DRABEVOApp.DatabaseSavedData.GetSavedQuote((int)p.quote_id);
					SQ.data = Crypto.Decrypt(SQ.data, key);

					// Submitted policies get, for each policy number, a button that views its PDF
					// and a delete button, both appended to PolicyStatus when online. Offline, the
					// numbers are only listed, joined by commas.
					if (p.Status == "Submitted")
					{
						List<policies> policyNumbers = DRABEVOApp.DatabaseSavedData.GetSavedPolicyNumbers(p.id);
						string policyNumbersjoin = string.Join(",", policyNumbers.Select(policy => policy.policy_number).ToArray());
						if (isOnline)
						{
							foreach (policies line in policyNumbers)
							{
								p.PolicyStatus += "<button class='submitPolicy' onclick=ViewPDF('" + line.policy_number + "')>" + line.policy_number + "</button>" +
									"<button class='deletePolicy' onclick=DeleteQuote(" + p.quote_id.ToString() + ")>Delete</button>";
							}
						}
						else
						{
							p.PolicyStatus = policyNumbersjoin;
						}
						p.PolicyLabel = p.PolicyLabel.Replace("[VIEWMODE]", "READ-ONLY");
					}
					else if (p.Status == "Complete" && isOnline)
					{
						// Complete policies are submitted by saved policy id (p.id); Resume and
						// Delete buttons for unfinished ones use quote_id instead. Statuses not
						// listed here leave PolicyStatus unchanged.
						p.PolicyStatus = "<button class='submitPolicy' onclick=SubmitSavedPolicy(" + p.id.ToString() + ")>Submit</button>";
						p.PolicyLabel = p.PolicyLabel.Replace("[VIEWMODE]", "READ-WRITE");
					}
					else if (p.Status == "Complete" && !isOnline)
					{
						p.PolicyStatus = "<button class='submitPolicy'>Internet unavailable. Submit when connected to internet.</button>";
						p.PolicyLabel = p.PolicyLabel.Replace("[VIEWMODE]", "READ-WRITE");
					}

					else if (p.Status == "Incomplete" || p.Status == "" || p.Status == null)
					{
						p.PolicyStatus = "<button class='submitPolicy' onclick=OpenProductPage(" + p.quote_id.ToString() + ")>Resume</button>" +
							"<button class='deletePolicy' onclick=DeleteQuote(" + p.quote_id.ToString() + ")>Delete</button>";
						p.PolicyLabel = p.PolicyLabel.Replace("[VIEWMODE]", "READ-WRITE");
					}
				}
				return sp;
			}
			catch (Exception ex)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					this.DisplayAlert("Quote List", ex.Message, "OK");
				});
				return new List<savedPolicies>();
			}
		}

		/// <summary>
		/// Deletes by the "ID" field read as a string. Exceptions are not caught here, so
		/// processCallback shows the delete error and skips the refresh.
		/// </summary>
		public void DeleteQuote(string data)
		{
			JObject JSON = JObject.Parse(data);
			string jsonRequest = (string)JSON["ID"];
			DRABEVOApp.DatabaseSavedData.DeleteQuote(jsonRequest);
		}

		private List<savedPolicies> RemoveOldPolicies(int daysOld, List<savedPolicies> sp)
		{
			return sp;
		}
	}
}
