/*
 * Reads lookup, product, form and configuration rows from the SQLite connection `_db`, and saves
 * categories, policies, quotes and saved pages back to it. Each query uses positional `?`
 * placeholders filled from an object array in the same order, and every result is copied into a
 * List before it is returned. Many methods take `lock (locker)` so that calls from different
 * threads do not use the shared connection at the same time. For several methods the SQL text
 * comes from the `Queries` helpers. The save methods treat an id of -1 as a new row, give it the
 * current maximum id plus one, and store the JSON payload encrypted with `Crypto` under the
 * caller's key.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MobileAgentPortal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MobileAgentPortal
{
    public partial class DRABEVODatabase
    {
        #region Database

        #region Lookup Queries

        /// <summary>
        /// Returns every row of benefit_add_values; the rows are copied into a List while the lock
        /// is held.
        /// </summary>
        public IEnumerable<benefit_add_values> GetBenefitAddValues()
        {
            lock (locker)
            {
                return (_db.Execute<benefit_add_values>("SELECT * FROM [benefit_add_values]")).ToList();
            }
        }

        
        /// <summary>
        /// Returns only the PCOVRSGT rows whose SEQ column equals 49.
        /// </summary>
        public IEnumerable<PCOVRSGT> GetKDSegments()
        {
            lock (locker)
            {
                return (_db.Execute<PCOVRSGT>("SELECT * FROM [PCOVRSGT] where SEQ = 49")).ToList();
            }
        }

        /// <summary>
        /// Looks up rows by a composite benefit_code made of the coverage id, a colon and the
        /// description, so "A1" and "X" search for "A1:X". Only the benefit_code_to_set column is
        /// requested.
        /// </summary>
        public IEnumerable<benefit_add_value_amounts> GetBenefitValueAmounts(string cov_id, string descr)
        {
            lock (locker)
            {
                string b = "select benefit_code_to_set from benefit_add_value_amounts where benefit_code = ?";
                return (_db.Execute<benefit_add_value_amounts>(b, new object[] { cov_id + ":" + descr, null })).ToList();
            }
        }

        /// <summary>
        /// Matches coverageId anywhere inside benefit_code_to_set, because the parameter is wrapped
        /// in `%` on both sides: "C12" also matches "XC123". Any `%` or `_` inside coverageId acts
        /// as a LIKE wildcard too.
        /// </summary>
        public IEnumerable<benefit_add_values> GetBenefitAddValuesForCoverageId(string coverageId)
        {
            lock (locker)
            {
                return (_db.Execute<benefit_add_values>("SELECT * FROM [benefit_add_values] where benefit_code_to_set like ?", new object[] { "%" + coverageId + "%" })).ToList();
            }
        }

        /// <summary>
        /// Returns the benefit values for a coverage in a state, ordered by value, and falls back
        /// to rows stored under the state code "@@" when the given state has none.
        /// </summary>
        public IEnumerable<benefit_values> GetBenefitValues(string cov_id, string state)
        {
            lock (locker)
            {
                string b = "select * from benefit_values where coverage_code = ? and state = ? order by value";
                object[] queryParams = { cov_id, state };
                // This first run only counts the rows. It decides whether the state parameter
                // keeps its value or is swapped for the fallback code.
                if ((_db.Execute<benefit_values>(b, queryParams)).ToList().Count() == 0)
                {
                    // Overwrites the second placeholder value in place, so the query below runs
                    // with coverage_code = cov_id and state = "@@".
                    queryParams[1] = "@@";
                }
                // Runs the query again with whichever state value is now in queryParams. When the
                // first run found rows, this repeats it unchanged.
                return (_db.Execute<benefit_values>(b, queryParams)).ToList();
            }
        }

        /// <summary>
        /// Selects only the ID and category_name columns from all rows of categories; the query has
        /// no WHERE clause.
        /// </summary>
        public IEnumerable<categories> GetCategoriesByAgent(string agent) {
            lock (locker)
            {
                string query = "SELECT [categories].[ID],[category_name] FROM [categories]";
                return _db.Execute<categories>(query).ToList();
            }
        }

        /// <summary>
        /// Returns the categories linked to the agent through agent_category, joined on c.id =
        /// ac.category_id.
        /// </summary>
        public IEnumerable<categories> GetAgentCategories(string agent)
        {
            lock (locker)
            {
                string query = "select c.age_calc, c.id, c.STP, c.rate_table, c.category_order, c.category_name, c.app_split, c.policy_split, c.quote_calc, c.built_chart, c.copy_spouse, c.quote_layout ";
                query += "from categories c join agent_category ac on c.id = ac.category_id where ac.agent_code = ?";
                // The agent code fills the single `?` in the WHERE clause. The listed columns are
                // the only ones read from categories.
                return (_db.Execute<categories>(query, new object[] { agent })).ToList();
            }
        }

        /// <summary>
        /// This function will return all products available for a given
        /// state and issue/birthday age [NON-MEDSUP]
        /// </summary>
        /// <param name="state"></param>
        /// <param name="issueAge"></param>
        /// <returns></returns>
        private IEnumerable<ProductsByAgentState> GetNonMedSupProductsByStateAge(string state, decimal issueAge)
        {
            // Setup our query and our prepared parameters
            object[] queryParams = { state, Math.Floor(issueAge), Math.Floor(issueAge) };
            // issueAge is floored before binding, so 67.9 becomes 67. The same floored value is
            // passed twice to fill two age placeholders in the query text.
            string procedure = Queries.GetNonMedSupProductsByStateAge_SQL();
            // Execute the prepared query
            return (_db.Execute<ProductsByAgentState>(procedure, queryParams)).ToList();
        }

        /// <summary>
        /// Returns the config_constants rows for a key. GetMedSupProductsByStateAge uses the
        /// "MACRA" key to read its cut-off settings.
        /// </summary>
        public IEnumerable<config_constants> GetConfigConstants(string key)
        {
            return (_db.Execute<config_constants>(Queries.ConfigConstants_SQL(), new object[] { key })).ToList();
        }

        /// <summary>
        /// This function will return all products available for a given
        /// state and application/aal age [MEDSUP]
        /// </summary>
        /// <param name="state"></param>
        /// <param name="appAge"></param>
        /// <returns></returns>
        public IEnumerable<ProductsByAgentState> GetMedSupProductsByStateAge(string state, decimal appAge, Boolean isIssAge = false)
        {
            // setup prepared param array
            object[] queryParams = { state, appAge };

            // setup the query from the getproductsbystateage proc
            string query = Queries.GetMedSupProductsByStateAge_SQL();

            // execute the query
            List<ProductsByAgentState> medSups = new List<ProductsByAgentState>();
            // Unlike the non-medsup lookup, appAge is bound here without flooring. The rows are
            // filtered below before they are returned.
            List<ProductsByAgentState> listProducts = (_db.Execute<ProductsByAgentState>(query, queryParams)).ToList();
            

            // - Check for 65 Cut-Off Dates
            IEnumerable<config_constants> ccEX = GetConfigConstants("MACRA");

            // Each constant is found by a case-insensitive compare of const_name. The `?.` yields
            // null when no row has that name.
            string MACRADate = ccEX.Where(a => a.const_name.ToUpper() == "MACRA_DATE").FirstOrDefault()?.const_value;
            // START_DATE gates every product in the loop below. Convert.ToDateTime on a null
            // string gives DateTime.MinValue, and DateTime.Now is never earlier than that, so a
            // missing START_DATE leaves the result empty.
            string appStartDate = ccEX.Where(a => a.const_name.ToUpper() == "START_DATE").FirstOrDefault()?.const_value;
            // EX_PROD holds product codes separated by '|', so "A|B" becomes the list ["A", "B"].
            // Products in this list are the ones dropped in the issue-age branch below.
            List<string> examptProducts = ccEX.Where(a => a.const_name.ToUpper() == "EX_PROD").FirstOrDefault()?.const_value.Split('|').ToList();

            {
                // The result starts empty, so only products that pass the checks inside this loop
                // are returned.
                foreach (ProductsByAgentState item in listProducts)
                {
                    // A product is kept only when appAge is at least 64.5 and the current time is
                    // before START_DATE. For example, appAge 64.4 drops every product whatever the
                    // dates are.
                    if (appAge >= Convert.ToDecimal(64.5) && DateTime.Compare(DateTime.Now, Convert.ToDateTime(appStartDate)) < 0)
                    {
                        // When not in issue-age mode (the default), every product that passed the
                        // outer check is kept.
                        if (!isIssAge)
                        {
                            medSups.Add(item);
                        }
                        else
                        {
                          
                            // Non-null when the product's code appears in the EX_PROD list.
                            string isexemptProd = examptProducts.Find(ptmp => ptmp.ToString() == item.product_code);
                            // Both sides are rounded half away from zero before comparing: an
                            // appAge of 64.5 becomes 65. The left side is the value
                            // Helpers.calculateAgeFromBirthday returns for MACRA_DATE and the
                            // current time.
                            if (Math.Round(Helpers.calculateAgeFromBirthday(Convert.ToDateTime(MACRADate), DateTime.Now), 0, MidpointRounding.AwayFromZero) >= Math.Round(appAge, 0, MidpointRounding.AwayFromZero))
                            {
                                // When the MACRA-based value is at least the rounded appAge, only
                                // products missing from EX_PROD are kept.
                                if (isexemptProd == null)
                                {
                                    {
                                        medSups.Add(item);
                                    }
                                }
                            }
                            else
                            {
                                // When the MACRA-based value is below the rounded appAge, the
                                // product is kept whether or not it is in EX_PROD.
                                medSups.Add(item);
                            }


                        }
                    }
                }

              
            }
            // return the list of products
            return medSups;
        }

        /// <summary>
        /// This function will return all products available for a given
        /// state, issue age and application age [MEDSUP]
        /// </summary>
        /// <param name="state"></param>
        /// <param name="issueAge"></param>
        /// <param name="appAge"></param>
        /// <returns></returns>
        public IEnumerable<ProductsByAgentState> GetMedSupProductsByStateAgeFutureEffDate(string state, decimal issueAge, decimal appAge, Boolean useBirthmonth = false)
        {
            // execute the query
            return (GetMedSupProductsByStateAge(state, issueAge, true)).OrderBy(o => o.category_order).ToList();
        }
        
        /// <summary>
        /// This function will return all products available for a given
        /// state, issue and application age both MEDSUP and NON-MEDSUP
        /// </summary>
        /// <param name="state"></param>
        /// <param name="issueAge"></param>
        /// <param name="appAge"></param>
        /// <returns></returns>
        public IEnumerable<ProductsByAgentState> GetProductsByStateAge(string state, decimal issueAge, decimal appAge, Boolean useBirthmonth = false)
        {
            // Collects the non-medsup products first and the medsup products after them, then
            // sorts the combined list.
            List<ProductsByAgentState> tmp = new List<ProductsByAgentState>();
            // Execute the prepared query for all medsups
            // if pa use appAge, otherwise use issAge
            
            IEnumerable<ProductsByAgentState> medSups = GetMedSupProductsByStateAge(state, appAge);
            // With `&` both sides are evaluated, so Count() always runs. The issue-age retry
            // happens only when the app-age lookup returned nothing and useBirthmonth is true.
            if ((medSups.Count() == 0) & useBirthmonth)
            {
                // The retry still calls with isIssAge left at false, so the EX_PROD check does not
                // apply here.
                medSups = GetMedSupProductsByStateAge(state, issueAge);
            }
           //get non medsup prod

            foreach (ProductsByAgentState nonAge in GetNonMedSupProductsByStateAge(state, issueAge))
            {
                // Non-medsup products are always looked up by the floored issue age, whatever
                // useBirthmonth is.
                tmp.Add(nonAge);
            }

            // append medsup to end
            foreach (ProductsByAgentState item in medSups)
            {
                // OrderBy is a stable sort. Products that share a category_order therefore keep
                // this order, with non-medsup before medsup.
                tmp.Add(item);
            }

            // Return our list, ordered by our category_order
            return (tmp.OrderBy(o => o.category_order)).ToList();
        }

        /// <summary>
        /// The age is floored before binding, so 64.9 is queried as 64.
        /// </summary>
        public IEnumerable<ProductsByAgentState> GetProductsByStateAge(string state, decimal age)
        {
            // Setup our query and our prepared parameters
            object[] queryParams = { state, Math.Floor(age) };
            string procedure = Queries.GetProductsByStateAge_SQL();

            // Execute the prepared query
            return (_db.Execute<ProductsByAgentState>(procedure, queryParams)).ToList();
        }

        /// <summary>
        /// Same floored-age lookup as above, narrowed to one product code. GetUPSell uses it to
        /// check that an upsell product is offered.
        /// </summary>
        public IEnumerable<ProductsByAgentState> GetProductsByStateAgeProductCode(string state, decimal age, string productCode)
        {
            // Setup our query and our prepared parameters
            object[] queryParams = { state, Math.Floor(age), productCode };
            string procedure = Queries.GetProductsByStateAgeProductCode_SQL();

            // Execute the prepared query
            return (_db.Execute<ProductsByAgentState>(procedure, queryParams)).ToList();
        }

        /// <summary>
        /// Looks up products by state and product code with no age filter, under the lock.
        /// </summary>
        public IEnumerable<ProductsByAgentState> GetProductsByStateProductCode(string state, string productCode)
        {
            lock (locker)
            {
                // Setup our query and our prepared parameters
                object[] queryParams = { state, productCode };
                string query = Queries.GetProductsByStateProductCode_SQL();

                // Execute the prepared query
                return _db.Execute<ProductsByAgentState>(query, queryParams).ToList();
            }
        }

        /// <summary>
        /// Returns every upsell_config row for the product. It returns null when there are none, or
        /// when the first row's upsell product is not offered for the policy's issue state and the
        /// issue age of the first NameInfo entry.
        /// </summary>
        public IEnumerable<upsell_config> GetUPSell(string prod, PortalOutputPolicy pol)
        {
            List<upsell_config> upSell = (_db.Execute<upsell_config>("SELECT * from upsell_config where product_code = ?", new object[] { prod })).ToList();
            if (upSell.Count > 0)
            {
                // Only upSell[0] is checked, although all matching rows are returned. The age is
                // floored by GetProductsByStateAgeProductCode.
                IEnumerable<ProductsByAgentState> modUPProds = GetProductsByStateAgeProductCode(pol.PolicyControl.IssueState, pol.NameInfo[0].IssueAge, upSell[0].upsell_product_code);

                if (modUPProds.Count() == 0)
                    return null;
            }
            else
                return null;
            return upSell;
        }

        /// <summary>
        /// This function will return all questions available for
        /// the personal info screen at our pages screen id.
        /// Pass: Category, Screen, Category to SQL
        /// </summary>
        /// <param name="category_id"></param>
        /// <param name="screen_id"></param>
        public IEnumerable<PageQuestions> GetApplQuestions(int category_id, int screen_id)
        {
            string query = Queries.GetPersonalInfoScreenElements_SQL();
            // category_id is bound twice, in first and third position, to fill the query's three
            // placeholders in order.
            return (_db.Execute<PageQuestions>(query, new object[] { category_id, screen_id, category_id })).ToList();
        }

        #region Health Questions

        public IEnumerable<HealthQuestion> GetHealthQuestions(string product_id, string state) {
            lock (locker)
            {
                // state is bound twice to fill two placeholders after product_id.
                object[] queryParams = {product_id, state, state};
                string query = Queries.GetHealthQuestions_SQL();
                return (_db.Execute<HealthQuestion>(query, queryParams)).ToList();
            }
        }
        #endregion
        #region Send eMail

        /// <summary>
        /// Returns the products_by_state rows that the email-documents query finds for the state
        /// and product code.
        /// </summary>
        public IEnumerable<products_by_state> GetEmailDocsByStateProductCode(string state, string productCode)
        {
            object[] queryParams = { state, productCode };
            string query = Queries.GetEmailDocs_SQL();
            return (_db.Execute<products_by_state>(query, queryParams)).ToList();
        }

        #endregion

        #region Application Form

        /// <summary>
        /// Returns the appl_form of the first matching products_by_state row as a string, or an
        /// empty string when no row matches.
        /// </summary>
        public string GetApplFormByStateProductCode(string state, string productCode)
        {
            object[] queryParams = { state, productCode };
            string ret = "";
            string query = Queries.GetApplicationForm_SQL();
            List<products_by_state> appl_form = (_db.Execute<products_by_state>(query, queryParams)).ToList();
            // When several rows match, only the first row's form is used.
            if (appl_form.Count() > 0)
                ret = appl_form[0].appl_form.ToString();

            return ret;
        }

        #endregion

        #region Disclosure Data

        /// <summary>
        /// The product and state pair is bound twice in that order to fill the query's four
        /// placeholders. GetAuth, GetOOCData and GetReplacementFormData use the same pattern.
        /// </summary>
        public List<DisclosureData> GetDiscData(int product_id, string state_id)
        {
            lock (locker)
            {
                object[] queryParams = { product_id, state_id, product_id, state_id };
                string query = Queries.GetDisclosureData_SQL();
                return (_db.Execute<DisclosureData>(query, queryParams)).ToList();
            }
        }

        #endregion

        #region Product Description

        /// <summary>
        /// Reads every PCOMP_GWCMPAUX row and filters in memory. COVERAGE_ID is trimmed before the
        /// compare but cov_id is not, so " A1 " in the table matches "A1". Returns null when
        /// nothing matches.
        /// </summary>
        public string GetProductDesc(string cov_id, string prodcode)
        {
            lock (locker)
            {
                return _db.Execute<PCOMP_GWCMPAUX>("SELECT * FROM PCOMP_GWCMPAUX").ToList().Where(x => x.COVERAGE_ID.Trim() == cov_id && x.PRODUCT_ID == prodcode).FirstOrDefault()?.DISPLAY_NAME;
            }
        }

        #endregion

        #region Get Category Id
        /// <summary>
        /// Loads all categories and picks the first with the given id in memory. Returns null when
        /// there is none.
        /// </summary>
        public categories GetItem(int id)
        {
            lock (locker)
            {
                return _db.Execute<categories>("SELECT * FROM categories").ToList().FirstOrDefault(x => x.id == id);
            }
        }
        #endregion

        #region Get Quote
        /// <summary>
        /// Returns the row with its data field as stored, without decrypting it, unlike
        /// GetSavedQuote_Query.
        /// </summary>
        public SavedQuotes GetSavedQuote(int id)
        {
            lock (locker)
            {
                return _db.Execute<SavedQuotes>("SELECT * FROM SavedQuotes").ToList().FirstOrDefault(x => x.Id == id);
            }
        }
        /// <summary>
        /// Returns the ID, QuoteId, ScreenName and Data columns of every saved page for the quote.
        /// The integer quote id is written straight into the SQL text rather than bound as a
        /// parameter.
        /// </summary>
        public List<SavedPages> GetSavedPages(int quoteid)
        {
            lock (locker)
            {
                return (_db.Execute<SavedPages>("SELECT  [ID],[QuoteId],[ScreenName],[Data] FROM SavedPages where [QuoteId] =" + quoteid)).ToList();
            }
        }
        #endregion

        #region Authorization

        /// <summary>
        /// Returns the authorization-screen rows for the product and state, under the lock.
        /// </summary>
        public List<AuthData> GetAuth(int product_id, string state_id)
        {
            lock (locker)
            {
                object[] queryParams = { product_id, state_id, product_id, state_id };
                string query = Queries.GetAuthorizationScreen_SQL();
                return _db.Execute<AuthData>(query, queryParams).ToList();
            }
        }

        #endregion

        #region Benefit Type and Unit Value

        /// <summary>
        /// Returns the first row from the benefit-unit query, or null when the query finds nothing.
        /// </summary>
        public GroupData GetBenefitTypeAndUnitValue(string benefitId)
        {
            List<GroupData> retVal = (_db.Execute<GroupData>(Queries.VALUE_OF_BEN_UNIT_SQL(), new object[] { benefitId })).ToList();
            if (retVal.Count <= 0)
                return null;
            return retVal?[0];
        }
        #endregion

        #region Outline of Coverage
        /// <summary>
        /// Returns the outline-of-coverage rows, without taking the lock.
        /// </summary>
        public List<OutlineCoverageData> GetOOCData(int product_id, string state_id)
        {
            object[] queryParams = { product_id, state_id, product_id, state_id };
            string query = Queries.OOCData_SQL();
            return (_db.Execute<OutlineCoverageData>(query, queryParams)).ToList();
        }


        #endregion

        #region Replacement Form
        /// <summary>
        /// Returns the replacement-form rows, under the lock.
        /// </summary>
        public List<ReplacementFormData> GetReplacementFormData(int product_id, string state_id)
        {
            lock (locker)
            {
                object[] queryParams = { product_id, state_id, product_id, state_id };
                string query = Queries.GetReplacementForm_SQL();
                return (_db.Execute<ReplacementFormData>(query, queryParams)).ToList();
            }
        }

        #endregion

        #region pcomp_gwcmpaux lookups

        public List<PCOMP_GWCMPAUX> Get_PCOMP_By_Product_Data(string prodidTemp, string product_code, string state)
        {
            string query = Queries.pcomp_gwcmpaux_Option2_SQL();
            // The three values are passed as a string array. Their order must match the
            // placeholders in pcomp_gwcmpaux_Option2_SQL.
            return (_db.Execute<PCOMP_GWCMPAUX>(query, new string[] { prodidTemp, product_code, state })).ToList();
        }

        public List<PCOMP_GWCMPAUX> GetCoverageIdInfo(string product_code, string state, string coverage_id)
        {
            string query = Queries.GetCoverageIdInfo();
            // The product code, state and coverage id fill the query's placeholders in that order.
            return (_db.Execute<PCOMP_GWCMPAUX>(query, new string[] { product_code, state, coverage_id })).ToList();
        }

        public List<PCOMP_GWCMPAUX> Get_PCOMP_By_Product_code(string product_code, string state, decimal age, int dateTimeInt)
        {
            string query = Queries.pcomp_gwcmpaux_sql();
            // Twelve values fill the placeholders of pcomp_gwcmpaux_sql in this exact order.
            // Product code, state and dateTimeInt repeat, and the age is floored, so any change to
            // the query text must keep this array in step.
            return (_db.Execute<PCOMP_GWCMPAUX>(query, new object[] { product_code, state, product_code, product_code, state, dateTimeInt, product_code, state, dateTimeInt, state, Math.Floor(age), dateTimeInt })).ToList();
        }

        public List<PCOMP_GWCMPAUX> Get_PCOMP_By_COV_ID(string product_code, string state, decimal age, string cov_id)
        {
            // Builds today's date as an eight-digit yyyymmdd integer: year × 10000 + month × 100 +
            // day, so month 3, day 7 gives …0307.
            int m = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            string query = Queries.pcomp_gwcmpaux_cov_id_sql();
            // Unlike Get_PCOMP_By_Product_code, the age here is bound without flooring. The date
            // integer comes second to last and cov_id last.
            return (_db.Execute<PCOMP_GWCMPAUX>(query, new object[] { product_code, state, product_code, product_code, state, state, age, m, cov_id })).ToList();
        }

        public List<PCOMP_GWCMPAUX> Get_PCOMP_By_Add_Ban_Value(string add_ben_value, string product_code, string state)
        {
            string query = Queries.pcomp_gwcmpaux_by_add_ben_value_SQL();
            // Returns the PCOMP_GWCMPAUX rows that match the add-benefit value, product code and
            // state.
            return (_db.Execute<PCOMP_GWCMPAUX>(query, new object[] { add_ben_value, product_code, state })).ToList();
        }
        #endregion

        /// <summary>
        /// An id of 0 marks a new category. Any other id updates that row and returns the same id.
        /// </summary>
        public int SaveCategory(categories item)
        {
            lock (locker)
            {
                if (item.id != 0)
                {
                    _db.Update(item);
                    return item.id;
                }
                else
                {
                    // For a new category, the method returns whatever _db.Insert returns.
                    return _db.Insert(item);
                }
            }
        }
        /// <summary>
        /// An id of -1 marks a new policy. It gets MAX(id) + 1, read and inserted under the lock so
        /// that two callers of this class do not take the same number.
        /// </summary>
        public long SavePolicyNumber(policies item)
        {
            lock (locker)
            {
                if (item.id == -1)
                {
                    var check = _db.Execute<MaxId>("select MAX(id) AS id from policies").FirstOrDefault();
                    item.id = check.id + 1;
                    _db.Insert(item);
                    return item.id;
                }
                else
                {
                    // Any id other than -1 updates the existing row and returns its id.
                    _db.Update(item);
                    return item.id;
                }
            }
        }
        /// <summary>
        /// Writes the exception text and the function name to a new file. The file name is built
        /// from the date plus hour, minute and millisecond. Any failure while writing is swallowed.
        /// </summary>
        static void LogError(Exception ex, string function)
        {
            string strFilePath = "savepolicyno_LogError_" + DateTime.Now.ToString("ddMMyyyy") + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Millisecond + ".txt";

            string errLogPath = @"\\logs.example\Error_Logs\Model\eApp\" + strFilePath;

            try
            {
                System.IO.File.WriteAllText(errLogPath, ex.ToString() + " in " + function);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the message to a file named the same way as in LogError, but a write failure is
        /// thrown back to the caller.
        /// </summary>
        private void LogSuccess(string strMessage)
        {
            string strFilePath = "APWebAPI_LogSuccess_" + DateTime.Now.ToString("ddMMyyyy") + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Millisecond + ".txt";

            string errLogPath= @"\\logs.example\Error_Logs\Model\eApp\" + strFilePath;

            try
            {
                System.IO.File.WriteAllText(errLogPath,  strMessage);

            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Gives a new policy (-1) the next id, and updates any other id.
        /// </summary>
        public long SavePolicyNumber_Query(policies item)
        {

            lock (locker)
                if (item.id == -1)
                {
                    try {
                        // COALESCE returns the first non-null argument: MAX(id) when rows exist,
                        // otherwise 0. On an empty table the first id is therefore 1, and with a
                        // maximum of 5 the next is 6.
                        var check = _db.Execute<MaxId>("select COALESCE(MAX(id), 0, MAX(id) + 1) AS id from policies").FirstOrDefault();
                        item.id = check.id + 1;
                        _db.Insert(item);
                        return item.id;
                    }
                    catch (Exception e) { throw e;  }
                }
                else
                {
                    _db.Update(item);
                    return item.id;
                }
        }
        
        /// <summary>
        /// item.data must be plain JSON on entry, and it holds the encrypted text afterwards.
        /// selected_products is stored as a JSON-encoded string, not a nested array. New rows (-1)
        /// get MAX(Id) + 1.
        /// </summary>
        public long SaveQuote(SavedQuotes item, List<products> selectedProducts, string key)
        {
            lock (locker)
            {
                JObject jsonAppObj = JObject.Parse(item.data);


                // Sets selected_products whether or not the property already exists. JObject.Add
                // would throw on a duplicate name.
                if ((jsonAppObj)["selected_products"] == null)
                    jsonAppObj.Add("selected_products", JsonConvert.SerializeObject(selectedProducts));
                else
                    jsonAppObj["selected_products"] = JsonConvert.SerializeObject(selectedProducts);


                if (item.Id == -1)
                {
                    var check = _db.Execute<MaxId>("select MAX(id) AS id from SavedQuotes").FirstOrDefault();
                    item.Id = check.id + 1;
                    // On insert, JObject.Add throws if the JSON already has an "id" property, so
                    // new quote data must not carry one.
                    jsonAppObj.Add("id", item.Id);
                    // On insert the compact serialized form is encrypted. The update branch below
                    // encrypts the indented ToString() form.
                    item.data = Crypto.Encrypt(JsonConvert.SerializeObject(jsonAppObj), key);
                    _db.Insert(item);
                    return item.Id;
                }
                else
                {
                    if ((jsonAppObj)["id"] == null)
                        jsonAppObj.Add("id", item.Id);
                    else
                        jsonAppObj["id"] = item.Id;
                    // On update, "id" is added or overwritten so the JSON always matches the row's
                    // Id.
                    item.data = Crypto.Encrypt(jsonAppObj.ToString(), key);
                    _db.Update(item);
                    return item.Id;
                }

            }
        }

        /// <summary>
        /// Loads the quote by Id and replaces its data with the decrypted JSON, reformatted through
        /// JObject. The key must be the one the data was saved with.
        /// </summary>
        public SavedQuotes GetSavedQuote_Query(int id, string key)
        {
            lock (locker)
            {
                string query = string.Format("SELECT * FROM SavedQuotes WHERE Id = ?");
                // The id is bound as its string form.
                object[] queryParams = { id.ToString() };
                SavedQuotes quote = (_db.Execute<SavedQuotes>(query, queryParams)).FirstOrDefault();
                quote.data = JObject.Parse(Crypto.Decrypt(quote.data, key)).ToString();
                return quote;
            }
        }
        /// <summary>
        /// Works like SaveQuote, but also stamps the agent code and the key on the row. On insert
        /// it adds agentcode and id to the JSON; neither property may already exist there.
        /// </summary>
        public long SaveQuote_Query(SavedQuotes item, List<products> selectedProducts, string AgentCode, string key)
        {
            lock (locker)
            {
                JObject jsonAppObj = JObject.Parse(item.data);

                if ((jsonAppObj)["selected_products"] == null)
                    jsonAppObj.Add("selected_products", JsonConvert.SerializeObject(selectedProducts));
                else
                    jsonAppObj["selected_products"] = JsonConvert.SerializeObject(selectedProducts);

                if (item.Id == -1)
                {
                    // Uses the same COALESCE pattern as SavePolicyNumber_Query, so the first quote
                    // saved gets Id 1.
                    var check = _db.Execute<MaxId>("select COALESCE(MAX(id), 0, MAX(id) + 1) AS id from SavedQuotes").FirstOrDefault();
                    item.Id = check.id + 1;
                    item.agentcode = AgentCode;
                    item.Key = key;
                    jsonAppObj.Add("agentcode", AgentCode);
                    jsonAppObj.Add("id", item.Id);
                    item.data = Crypto.Encrypt(JsonConvert.SerializeObject(jsonAppObj), key);
                    _db.Insert(item);
                    return item.Id;
                }
                else
                {
                    if ((jsonAppObj)["id"] == null)
                        jsonAppObj.Add("id", item.Id);
                    else
                        jsonAppObj["id"] = item.Id;
                    // On update the row's agentcode is replaced, but the JSON's agentcode is left
                    // as sent.
                    item.agentcode = AgentCode;
                    item.Key = key;
                    item.data = Crypto.Encrypt(jsonAppObj.ToString(), key);
                    _db.Update(item);
                    return item.Id;
                }

            }
        }

        /// <summary>
        /// Parsing up front makes any non-JSON data throw before anything is saved. On insert the
        /// original text is encrypted unchanged. On update the JSON with the row id is encrypted.
        /// </summary>
        public long SavePolicies(savedPolicies item, string key)
        {
            lock (locker)
            {
                JObject jsonAppObj = JObject.Parse(item.data);



                if (item.id == -1)
                {
                    var check = _db.Execute<MaxId>("select MAX(id) AS id from SavedPolicies").FirstOrDefault();
                    item.id = check.id + 1;
                    // The inserted data keeps whatever id the caller's JSON had, or none.
                    item.data = Crypto.Encrypt(item.data, key);
                    _db.Insert(item);
                    return item.id;
                }
                else
                {
                    // On update, the id is set in the JSON, replacing any id already there.
                    jsonAppObj["id"] = item.id;
                    item.data = Crypto.Encrypt(jsonAppObj.ToString(), key);
                    _db.Update(item);
                    return item.id;
                }
            }
        }

        /// <summary>
        /// Saves or updates a policy for the mobile path, and stamps submit_date with the current
        /// time on both branches.
        /// </summary>
        public long SavePolicies_Query_Mobile(savedPolicies item, string key, bool IsCompleted = false)
        {
            lock (locker)
            {
                JObject jsonAppObj = JObject.Parse(item.data);

                if (item.id == -1)
                {
                    var check = _db.Execute<MaxId>("select COALESCE(MAX(id), 0, MAX(id) + 1) AS id from SavedPolicies").FirstOrDefault();
                    item.id = check.id + 1;
                    // On insert the original text is encrypted unchanged.
                    item.data = Crypto.Encrypt(item.data, key);
                    item.submit_date = DateTime.Now;
                    _db.Insert(item);
                    return item.id;
                }
                else
                {
                    // The "id" property is added only to the parsed copy. The value encrypted
                    // below is item.data exactly as it was passed in.
                    if ((jsonAppObj)["id"] == null)
                        jsonAppObj.Add("id", item.id);
                    // IsComplete is only ever set to true here; a false argument leaves the stored
                    // flag as it was.
                    if (IsCompleted)
                    {
                        item.IsComplete = true;
                    }
                    item.submit_date = DateTime.Now;
                    item.data = Crypto.Encrypt(item.data, key);
                    _db.Update(item);
                    return item.id;
                }
            }
        }
        /// <summary>
        /// On insert, the Status argument (default "Incomplete") and the key are stored. On update,
        /// Status is worked out from IsCompleted and the row's current status. Both branches stamp
        /// submit_date.
        /// </summary>
        public long SavePolicies_Query(savedPolicies item, string key, bool IsCompleted = false, string Status = "Incomplete")
        {
            lock (locker)
            {
                JObject jsonAppObj = JObject.Parse(item.data);

                if (item.id == -1)
                {
                    var check = _db.Execute<MaxId>("select COALESCE(MAX(id), 0, MAX(id) + 1) AS id from SavedPolicies").FirstOrDefault();
                    item.id = check.id + 1;
                    item.Key = key;
                    item.submit_date = DateTime.Now;
                    item.Status = Status;
                    item.data = Crypto.Encrypt(item.data, key);

                    _db.Insert(item);
                    return item.id;
                }
                else
                {
                    // Unlike SavePolicies, an existing "id" in the JSON is kept rather than
                    // overwritten.
                    if ((jsonAppObj)["id"] == null)
                        jsonAppObj.Add("id", item.id);
                    // Status is resolved in this order. IsCompleted gives "Submitted" and sets
                    // IsComplete. Otherwise a row already at "Complete" stays "Complete". Anything
                    // else takes the Status argument, so "Submitted" becomes "Incomplete" when the
                    // defaults are used.
                    if (IsCompleted)
                    {
                        item.IsComplete = true;
                        item.Status = "Submitted";
                    }
                    else
                      if (item.Status == "Complete")
                    {
                        item.Status = "Complete";

                    }
                    else
                        item.Status = Status;

                    item.Key = key;

                    item.Status = item.Status;

                    item.submit_date = DateTime.Now;
                    // The encrypted value is the parsed JSON with the id added if it was missing,
                    // in indented form.
                    item.data = Crypto.Encrypt(jsonAppObj.ToString(), key);

                    _db.Update(item);
                    return item.id;
                }

            }
        }

        /// <summary>
        /// Builds a SavedPages row from the arguments. It inserts a new row with the next id when
        /// update is false, and otherwise overwrites the existing page for the same quote and
        /// screen name. It always returns true.
        /// </summary>
        public bool SavedPage_Query(string ScreenName,int Quoteid,string Data,bool update=false)
        {
            SavedPages SavePage = new SavedPages();
            SavePage.QuoteID = Quoteid;
            SavePage.Data = Data;
            SavePage.ScreenName = ScreenName;

            lock (locker)
                if (!update)
                {
                    // Uses the same COALESCE pattern, so the first saved page gets ID 1.
                    var check = _db.Execute<MaxId>("select COALESCE(MAX(id), 0, MAX(id) + 1) AS id from SavedPages").FirstOrDefault();
                    SavePage.ID = Convert.ToInt64(check.id) + 1;
                    _db.Insert(SavePage);
                    return true;
                }
                else
                {
                    // Finds the row to update by QuoteId and ScreenName. When several rows match,
                    // the first one returned is the one overwritten.
                    var check = _db.Execute<MaxId>("select Id from SavedPages where QuoteId = ? and ScreenName = ?", new object[] { Quoteid, ScreenName }).FirstOrDefault();

                    SavePage.ID = Convert.ToInt64(check.id);
                    // Update writes every field of the new object, so the row's Data is replaced
                    // with the value passed in.
                    _db.Update(SavePage);
                    return true;
                }
        }
        #endregion
        #endregion
    }
}
