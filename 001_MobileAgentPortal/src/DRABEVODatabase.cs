/*
 * Holds the app's local SQLite data access and premium arithmetic, all through the ISQLite
 * connection passed to the constructor. Configuration tables are replaced wholesale from lists,
 * and saved policies and quotes are re-encrypted when the agent's key changes. The premium path
 * runs through CalculateUWCLSAmount. It uses GetRateTable to name the rate table, looks up segment
 * ids, and multiplies a base rate by modifier re-rates (GetModifierReRate), an area factor
 * (GetAreaRange over GetAreaIDs), an underwriting factor chosen from CalcUWClassPref and
 * getGIinfo, and a key-definition variance. The static AgentCode is shared by every instance, and
 * GetKey reads it, so it must be set before GetKey is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Text.RegularExpressions;

using PCLCrypto;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace MobileAgentPortal
{
	public partial class DRABEVODatabase
	{
	    const char UNIT_VALUE = 'U';
	    const char FACE_VALUE = 'F';
	    const char ESCAPE_SPACE = '-';

	    /// <summary>
	    /// Area ids below MIN_VALID_AREA_ID are dropped by GetAreaIDs, and GetAreaRange returns
	    /// INVALID_AREA_ID when a zip falls outside the known areas.
	    /// </summary>
	    const int INVALID_AREA_ID = -1;
	    const int MIN_VALID_AREA_ID = 0;

	    /// <summary>
	    /// Segment type ids passed as the last argument of the SEGT_ID queries in
	    /// CalculateUWCLSAmount, one for the premium segment and one for the substitution segment.
	    /// </summary>
	    const int PREMIUM_SEGMENT_ID = 1;
	    const int SUBSTITUTION_SEGMENT_ID = 49;

        /// <summary>
        /// Action indicators of a PCOMP_GWCMPAUX row that the products page acts on.
        /// </summary>
        public enum PCOMP_Action
        {
            RPR,
            RPS,
            NHB
        }

        /// <summary>
        /// Static backing field, so every DRABEVODatabase instance sees the same agent code.
        /// </summary>
        static string _AgentCode;

        /// <summary>
        /// Every query, update, table drop and table creation in this class goes through this
        /// connection.
        /// </summary>
        public ISQLite _db;
        
	
		public DRABEVODatabase (ISQLite con)
		{
			_db = con;
		}

        public static string AgentCode
        {
            get { return _AgentCode; }
            set { _AgentCode = value; }
        }

        /// <summary>
        /// Determines whether credit cards are offered for the Monthly mode.
        /// 
        /// Credit cards are shown when the agent code starts with one of the listed
        /// prefixes and the issue state is one of the following,
        /// or when the plan category is 25.
        /// List: AL, AR, AZ, CT, DE, FL, GA, HI, IA, IL, KS, KY, LA, 
        /// ME, MI, MS, MT, NC, ND, NE, NV, OH, OK, SC, SD, TN, TX, WA, WI, WV, WY.
        /// </summary>
				public Boolean ShowCC (PortalOutputPolicy p, String agt)
		        {
		            // Only the "Monthly" mode can offer credit cards, and any other mode returns
		            // false at once. Agent prefixes are compared case-insensitively, but the issue
		            // state must equal a listed code exactly, including case.
		            if (p.PolicyControl.ModePremium == "Monthly")
		            {
		                // Check if agent code and issue state are CC-valid
		                if ("0116EH|011ipad2|011BB123|011CC123|011MOD19|011MODJJ|011MODLL".ToLower().Split('|').ToList().Any(a => agt.ToLower().StartsWith(a))
		                 && ("AL|AR|AZ|CT|DE|FL|GA|HI|IA|IL|KS|KY|LA|ME|MI|MS|MT|NC|ND|NE|NV|OH|OK|SC|SD|TN|TX|WA|WI|WV|WY").Split('|').ToList().Any(a => a.Equals(p.PolicyControl.IssueState)))
		                {
		                    // Both the agent prefix and the state matched.
		                    return true;
		                }
		                else if ("25|".Split('|').ToList().Any(a => p.Policies[0].CategoryID.Equals(a)))
		                {
		                    // The category test reads Policies[0], so the policy must have at
		                    // least one policy entry when the mode is Monthly and the agent and
		                    // state test failed.
		                    return true;
		                }
		            }
		            return false;
		        }

		public void ReplaceDatabase(byte[] DBFile)
		{
			_db.ReplaceDatabase(DBFile);
		}

        /// <summary>
        /// Returns the Key of the first SavedQuotes row whose agentcode equals the static
        /// AgentCode, and falls back to the key passed in when no such row exists.
        /// </summary>
        public string GetKey(string key)
        {
            SavedQuotes saved = _db.Execute<SavedQuotes>("SELECT * FROM SavedQuotes where agentcode=?", _AgentCode).FirstOrDefault();
            if(saved != null)
            {
                return saved.Key;
            }
            return key;
        }
     
        /// <summary>
        /// Re-encrypts the data column of every savedPolicies and SavedQuotes row, for all agents,
        /// under newKey and stores newKey as that row's Key. Each row is written with its own
        /// Update call, so rows handled before any exception that escapes keep their new key.
        /// </summary>
        public void dataChangeKey(string oldKey, string newKey)
        {
            List<savedPolicies> policies =  _db.Execute<savedPolicies>("SELECT * FROM savedPolicies").ToList();
            List<savedPolicies> d = _db.Execute<savedPolicies>("SELECT * FROM savedPolicies").ToList();
            List<SavedQuotes> s = _db.Execute<SavedQuotes>("SELECT * FROM SavedQuotes").ToList();
            foreach (savedPolicies sp in d)
            {
                try
                {
                    // A row's own Key wins, and oldKey is used only when the row has no Key.
                    string data = Crypto.Encrypt(Crypto.Decrypt(sp.data, string.IsNullOrEmpty(sp.Key) ? oldKey : sp.Key), newKey);
                    sp.data = data;
                }
                catch(Exception ex)
                {
                    // If decryption with the row's Key (or oldKey when it has none) throws, the
                    // stored text is treated as plaintext and encrypted with newKey as it stands.
                    string data = Crypto.Encrypt(sp.data, newKey);
                    sp.data = data;
                }
                // The Key is overwritten whether the text came from decryption or was treated as
                // plaintext.
                sp.Key = newKey;

                _db.Update(sp);
            }

            foreach (SavedQuotes sq in s)
            {
                try
                {
                    // Same rule as for policies: the row's Key if present, otherwise oldKey, and
                    // plaintext on any decryption failure.
                    string data = Crypto.Encrypt(Crypto.Decrypt(sq.data, string.IsNullOrEmpty(sq.Key) ? oldKey : sq.Key), newKey);
                    sq.data  = data;
                }catch
                {
                    sq.data = Crypto.Encrypt(sq.data, newKey);
                }
                sq.Key = newKey;

                _db.Update(sq);
            }
        }

        /// <summary>
        /// Builds "1:[ids],2:[ids]", where the first list holds the area ids for the main insured's
        /// age and the second the ids for the spouse's age. For example, areas 30, 10 and 20 for
        /// the main age and no spouse give "1:[10,20,30],2:[]".
        /// </summary>
        public string GetSerializedZipCodes(string product_code, string issueState, decimal issueAge1, decimal issueAge2)
        {
            // An age from 64 up to just under 65 is pushed up by one. decimal.ToInt32 truncates,
            // so 64.5 becomes 65.5, then 65, then seq 66. This matches the seq rule in
            // CalculateUWCLSAmount, where 65 is raised to 66.
            if (issueAge1 < 65 && issueAge1 >= 64)
            {
                issueAge1 += 1;
            }

            // The seq passed to GetAreaIDs is the truncated age plus one, for example 60.7 gives
            // 61. Distinct removes repeated area ids before sorting.
            List<int> areaIDsMain = GetAreaIDs(product_code, issueState, decimal.ToInt32(issueAge1) + 1, GetRateTable(product_code)).Distinct().ToList();

            string premStrMain = "1:[{0}],2:[{1}]";
            string premMain = string.Empty;
            string subsMain = string.Empty;

            // Sorts ascending, so the text lists ids from smallest to largest even though
            // GetAreaIDs returns them in descending order.
            areaIDsMain.Sort();

            foreach (var item in areaIDsMain)
            {
                premMain = premMain + item.ToString() + ",";
            }

            // A spouse age of zero or less leaves the second list empty.
            if (issueAge2 > 0)
            {
                if (issueAge2 < 65 && issueAge2 >= 64)
                {
                    issueAge2 += 1;
                }

                List<int> areaIDsSpouse = GetAreaIDs(product_code, issueState, decimal.ToInt32(issueAge2) + 1, GetRateTable(product_code)).Distinct().ToList();
                areaIDsSpouse.Sort();

                foreach (var item in areaIDsSpouse)
                {
                    subsMain = subsMain + item.ToString() + ",";
                }
            }

            // Each builder ends with a trailing comma, which is removed here. An empty builder is
            // formatted as empty brackets.
            return string.Format(premStrMain, !string.IsNullOrWhiteSpace(premMain) ? premMain.Remove(premMain.Length - 1) : string.Empty, !string.IsNullOrWhiteSpace(subsMain) ? subsMain.Remove(subsMain.Length - 1) : string.Empty);
        }


        /// <summary>
        /// Re-encrypts only the rows belonging to agentcode. Rows with a null or empty Key are
        /// taken as plaintext. Decrypt is not wrapped in a try, so a failure stops the loop, and
        /// rows already updated keep newKey.
        /// </summary>
        public void dataChangeKey_Web(string newKey, string agentcode)
        {
            List<savedPolicies> policies = _db.Execute<savedPolicies>("SELECT * FROM savedPolicies where agentcode= ?",agentcode).ToList();
            List<savedPolicies> d = _db.Execute<savedPolicies>("SELECT * FROM savedPolicies where agentcode= ?", agentcode).ToList();
            List<SavedQuotes> s = _db.Execute<SavedQuotes>("SELECT * FROM SavedQuotes where agentcode= ?", agentcode).ToList();

            // Iterates the policies list, while the quotes loop below uses s. Both lists are
            // filtered by the same agentcode.
            foreach (savedPolicies sp in policies)
            {
                string DecData = sp.data;
                if (sp.Key != null && sp.Key != string.Empty)
                {
                    DecData = Crypto.Decrypt(sp.data, sp.Key);
                }

                string data = Crypto.Encrypt(DecData, newKey);
                sp.data = data;
                sp.Key = newKey;

                _db.Update(sp);
            }

            foreach (SavedQuotes sq in s)
            {
                string DecData = sq.data;
                if (sq.Key != null && sq.Key != string.Empty)
                {
                    DecData = Crypto.Decrypt(sq.data, sq.Key);
                }

                string data = Crypto.Encrypt(DecData, newKey);
                sq.data = data;
                sq.Key = newKey;

                _db.Update(sq);
            }
        }

        #region Update
        /// <summary>
        /// Refreshes configuration data before authenticating, then records a fresh preferences
        /// object holding only the agent code in AppState.AgentCodes.
        /// </summary>
        public async Task<AuthResponse> processLoginAsync(string agent, string pw)
        {
            agent_preferences_settings aps = new agent_preferences_settings();

            // Awaited before the credentials are checked, so configuration is updated even if
            // authentication then fails.
            await DropBoxManager.UpdateConfigurationData(false, false, true);

            if (aps != null)
            {
                aps.agent_code = agent;
                AppState.AgentCodes = aps;
            }
            // The authentication result is returned unchanged.
            return AuthLogin.Authenticate(agent, pw);
        }

        /// <summary>
        /// Replaces the states and categories tables wholesale. Each table is dropped and recreated
        /// before the lists are inserted, so any rows not in the lists are lost.
        /// </summary>
        public void updateStatesandCategores(List<states> states, List<categories> categories)
        {
            _db.DropTable<states>();
            _db.DropTable<categories>();

            _db.CreateTable<states>();
            _db.CreateTable<categories>();

            _db.InsertAll(states);
            _db.InsertAll(categories);
        }

        /// <summary>
        /// Same drop, create and insert sequence as updateStatesandCategores, applied to the agent
        /// preference tables.
        /// </summary>
        public void updateAgentPreferences(List<agent_preferences_states> states, List<agent_preferences_categories> categories)
        {
            _db.DropTable<agent_preferences_states>();
            _db.DropTable<agent_preferences_categories>();

            _db.CreateTable<agent_preferences_states>();
            _db.CreateTable<agent_preferences_categories>();

            _db.InsertAll(states);
            _db.InsertAll(categories);
        }

        public void SyncConfigurationData()
        {
        }

        public IEnumerable<BannerImages> GetBannerImages()
        {
            // Reads from the app_banners table, mapping each row onto BannerImages.
            return _db.Execute<BannerImages>("SELECT * FROM app_banners");
        }

        public IEnumerable<states> GetStates()
        {
            // Ordered by state description so lists show states alphabetically by name.
            return _db.Execute<states>("SELECT * FROM states order by state_descr").ToList();
        }

        public IEnumerable<agent_preferences_states> GetAgentStates()
        {
            return _db.Execute<agent_preferences_states>("SELECT * FROM agent_preferences_states").ToList();
        }

        public bool hasAgentPreferenceStates()
        {
            // Loads every row only to test whether any exist.
            List<agent_preferences_states> l = _db.Execute<agent_preferences_states>("SELECT * FROM agent_preferences_states");
            if (l.Count > 0)
            {
                return true;
            }
            return false;
        }

        public bool hasAgentPreferenceCategories()
        {
            List<agent_preferences_categories> l = _db.Execute<agent_preferences_categories>("SELECT * FROM agent_preferences_categories");
            if (l.Count > 0)
            {
                return true;
            }
            return false;
        }

        public IEnumerable<agent_preferences_states> getAgentPreferenceStates()
        {
            return _db.Execute<agent_preferences_states> ("SELECT * FROM agent_preferences_states");
        }

        public IEnumerable<agent_preferences_categories> getAgentPreferenceCategories()
        {
            return _db.Execute<agent_preferences_categories>("SELECT * FROM agent_preferences_categories");
        }
        #endregion

        /// <summary>
        /// Reports whether a table with the given name exists, using the TableExists query with the
        /// name as its parameter. Any exception, including a failed query, is reported as false.
        /// </summary>
        private bool DoesTableExist(string tableName)
        {
            bool retval = false;

            try
            {
                string cmd = Queries.TableExists_SQL();

                var retData = _db.Execute<StringData>(cmd, new object[] { tableName });

                if (retData.ToList().Count > 0)
                {
                    retval = true;
                }
                else
                {
                    retval = false;
                }
            }
            catch (Exception)
            {
                retval = false;
            }

            return retval;
        }

        /// <summary>
        /// Returns the name of the rate table for a product, optionally narrowed to one coverage
        /// id, or an empty string. Callers such as CalculateUWCLSAmount treat an empty string as
        /// "no rates" and return 0.
        /// </summary>
        public string GetRateTable(string product, string cov_id = "")
        {
            string retval = string.Empty;

            string cmd = Queries.RateTable_SQL();

            object[] argsVals = new object[] { product };

            // Appends another condition with " and ", so the base query text must already end
            // inside a WHERE clause.
            if (cov_id != "")
            {
                cmd = cmd + " and coverage_id = ?";
                argsVals = new object[] { product, cov_id };
            }

            var retData = _db.Execute<StringData>(cmd, argsVals);

            if (retData.ToList().Count > 0)
            {
                // Only the first row is used when the query returns several.
                retval = retData.ToList()[0].data;

                // The name is later spliced directly into SQL text, so a name that is not an
                // existing table is replaced by an empty string here.
                if (!DoesTableExist(retval))
                {
                    retval = string.Empty;
                }
            }

            return retval;
        }

        public IEnumerable<categories> GetCategoryByProductCode(string prodcode)
        {
			// The query runs inside the lock, which serializes it with other code that locks the
			// same object.
			lock (locker)
            {
                object[] argsVals = new object[] { prodcode };
                string cmd = Queries.GetCategoryFromProduct_SQL();

                var retData = _db.Execute<categories>(cmd, argsVals);
                return retData;
			}
        }

        public IEnumerable<StringData> GetProductByPortalOutputProperty(string prop)
        {
            lock (locker)
            {
                object[] argsVals = new object[] { prop };
                string cmd = Queries.GetProductByPortalOutputProperty_SQL();

                var retData = _db.Execute<StringData>(cmd, argsVals);

                return retData;
            }
        }

        public IEnumerable<StringData> GetCategoryCopyRidersByProductCode(string prodcode)
        {
            object[] argsVals = new object[] { prodcode };
            string cmd = Queries.GetCategoryCopyRiders_SQL();

            var retData = _db.Execute<StringData>(cmd, argsVals);

            return retData;
        }

        /// <summary>
        /// Returns the product of the modifier factors for every state approval of the substitution
        /// segment, starting from 1.0. For example, two approvals with factors 1.1 and 0.9 give
        /// 0.99. No modifier segment gives 1.0.
        /// </summary>
        private decimal GetModifierReRate(string prseg, string kdseg, string rate_table, string state, int seq, int zip)
        {
            decimal retval = 1.0M;

            try
            {
                string modSegment = GetModifierSegment(prseg);

                if (modSegment != null)
                {
                    string filter = "";

                    // Each approval's data is a variance id, and it both selects the area type and
                    // filters the rate query.
                    foreach (StringData approval in hasStateApproval(kdseg, modSegment, state))
                    {
                        string areaType = GetReRateAreaID(kdseg, prseg, approval.data);
                        // The variance id is concatenated into the SQL filter text rather than
                        // passed as a parameter.
                        filter = " AND VARIANCE_ID = '" + approval.data + "'";

                        // Area type "R" rates by zip. Any other type looks up the factor with area
                        // 0.
                        if (areaType == "R")
                        {
                            retval *= GetRateForModifer(modSegment, rate_table, filter, state, seq, zip);
                        }
                        else
                        {
                            retval *= GetRateForModifer(modSegment, rate_table, filter, state, seq, 0);
                        }
                    }
                }
                return retval;
            }
            catch
            {
                // On any exception, the product accumulated so far is returned, which is 1.0 if
                // nothing was multiplied yet.
                return retval;
            }
        }

        /// <summary>
        /// Computes the modal premium for one coverage. The id has the form "KD_&lt;coverage&gt;"
        /// with an optional "_spouse" suffix, and data is the form's JSON. It returns 0 when there
        /// is no rate table or the zip falls outside every area, and -9999 when the underwriting
        /// class is "D". Height, weight and class are copied to the ref outputs only on a full run,
        /// while smoker and discount are assigned early.
        /// </summary>
        public decimal CalculateUWCLSAmount(string id, string value, string pmtmode, string state, string product, PortalOutputPolicy pol, string data, string gender,  System.Collections.Generic.List<JObject> benlist, ref  decimal partBrate,ref decimal partBrateModal, ref int heightft_val, ref int heightin_val, ref int weight_val, ref string UWClass_val, ref string smoker, ref string discount, string zip, out string errorMsg)
        {
            errorMsg = string.Empty;
            decimal factor = 0;
            // The form JSON must parse, otherwise JObject.Parse throws before anything else runs.
            JObject o = JObject.Parse(data);
            // The suffix selects the spouse's fields in the JSON and the second NameInfo entry.
            string gi = id.Contains("_spouse") ? "_spouse" : "";
            string covid = id.Replace("KD_", "").Replace("_spouse", "");
            string substance = "";
            string codecheck = "";
            int seq = 0;

            // seq is the floored age plus one, for example 60.7 gives 61. A result of 65 is moved
            // to 66 on the next line.
            seq = (int)Math.Floor((id.Contains("_spouse") ? pol.NameInfo[1] : pol.NameInfo[0]).MedSupAge) + 1;
            seq = seq == 65 ? 66 : seq;
            string cmd = "";
            string rate_table = string.Empty;

            rate_table = GetRateTable(product);

            if (rate_table == string.Empty)
            {
                return 0;
            }

            // The payment-mode factor is applied only at the end, so every intermediate rate is
            // annual.
            factor = GetFactor(pmtmode, product, state);

            covid = SelectCovID(state, covid);

            int heightft = 0;
            // Missing or non-numeric form fields leave height and weight at 0, which
            // CalcUWClassPref treats as no weight given.
            int.TryParse((string)o["fld2_UWCLSField_" + product + gi], out heightft);

            int heightin = 0;
            int.TryParse((string)o["fld3_UWCLSField_" + product + gi], out heightin);

            int weight = 0;
            int.TryParse((string)o["fld4_UWCLSField_" + product + gi], out weight);

            smoker = (string)o["fld1_UWCLSField_" + product + gi];
            discount = (string)o["fldKD_" + product + gi];

            // For example, 5 ft 10 in gives 70 inches, the value used to look up the build chart.
            int totalInches = heightft * 12 + heightin;

            cmd = Queries.SEGT_ID_SQL();
            // Default premium segment for the coverage. x keeps this default even when a state row
            // below overrides codecheck, and x is what GetModifierReRate receives.
            List<StringData> l = _db.Execute<StringData>(cmd, new object[] { covid, PREMIUM_SEGMENT_ID }).ToList();

            if (l.Count > 0)
            {
                codecheck = l[0].data;
            }

            string x = codecheck;

            l = _db.Execute<StringData>(cmd, new object[] { covid, SUBSTITUTION_SEGMENT_ID }).ToList();

            if (l.Count > 0)
            {
                substance = l[0].data;
            }

            // State specific substitution segments override the defaults
            cmd = Queries.Substitution_SEGT_ID_SQL();
            l = _db.Execute<StringData>(cmd, new object[] { covid, state, PREMIUM_SEGMENT_ID }).ToList();

            if (l.Count > 0)
            {
                codecheck = l[0].data;
            }

            l = _db.Execute<StringData>(cmd, new object[] { covid, state, SUBSTITUTION_SEGMENT_ID }).ToList();

            if (l.Count > 0)
            {
                substance = l[0].data;
            }

            cmd = Queries.baseplanrate_SQL(rate_table);

            // Base rate for the premium segment, state, seq and gender, at area 0.
            l = _db.Execute<StringData>(cmd, new object[] { codecheck, state, seq, gender, 0 }).ToList();

            decimal rate = 0;

            if (l.Count > 0)
            {
                rate = Convert.ToDecimal(l[0].data);
            }

            // The zip must be numeric, because Convert.ToInt32 throws otherwise.
            rate = rate * GetModifierReRate(x, substance, rate_table, state, seq, System.Convert.ToInt32(zip));

            // The zip is mapped to an area id, and the rate at that area becomes the area factor
            // var.
            var area_val = GetAreaRange(Convert.ToInt32(zip), codecheck, state, seq, gender, rate_table);
            if (area_val < 0)
            {
                return 0;
            }
            // Reuses the base-rate query, now with the area id instead of 0.
            l = _db.Execute<StringData>(cmd, new object[] { codecheck, state, seq, gender, area_val }).ToList();

            decimal var = 0;

            if (l.Count > 0)
            {
                var = Convert.ToDecimal(l[0].data);
            }


            string gi_status = "";

            // Guarantee-issue status "G" or "O" switches CalcUWClassPref to the state's
            // guarantee-issue rules.
            if ((o["fldGuaranteeIssue" + product + (id.Contains("_spouse") ? "_spouse" : "")]) != null)
                gi_status = (string)o["fldGuaranteeIssue" + product + (id.Contains("_spouse") ? "_spouse" : "")];

            decimal uw_l = -1.0m;

            // reset uwclass based by height and weight
            string UWClass = "P";
            gi_info_by_state giInfo = null;
            decimal tempUWFactor = -1.0M;
            string tempUWClass = string.Empty;
            bool isGI = false;

            if ((gi_status == "G" || gi_status == "O"))
            {
                isGI = true;
                // getGIinfo throws when the state has no valid guarantee-issue row, and the
                // exception propagates to the caller.
                giInfo = getGIinfo(state);
            }
            else
            {
                isGI = false;
                giInfo = null;
            }

            // errorMsg from the class calculation is passed straight out to the caller. The
            // tempUWFactor result is not used here.
            tempUWClass = CalcUWClassPref(isGI, giInfo, totalInches, smoker, weight, out tempUWFactor, out errorMsg);
            if (tempUWClass != "D")
            {
                UWClass = tempUWClass;
            }
            else
            {
                return (-9999);
            }


            if (uw_l == -1)
            {
                cmd = Queries.UWFactor_RATE_SQL(rate_table);

                // The underwriting factor is looked up first for the state, then for "@@", then
                // for an empty state, and the first match wins.
                l = _db.Execute<StringData>(cmd, new object[] { codecheck, seq, UWClass, state }).ToList();
                if (l.Count > 0)
                {
                    uw_l = Convert.ToDecimal(l[0].data);
                }
                else
                {
                    l = _db.Execute<StringData>(cmd, new object[] { codecheck, seq, UWClass, "@@" }).ToList();
                    if (l.Count > 0)
                    {
                        uw_l = Convert.ToDecimal(l[0].data);
                    }
                    else
                    {
                        l = _db.Execute<StringData>(cmd, new object[] { codecheck, seq, UWClass, "" }).ToList();
                        if (l.Count > 0)
                        {
                            uw_l = Convert.ToDecimal(l[0].data);
                        }
                    }
                }
            }

            // Get KDEF value based on the discount
            cmd = Queries.GetKeyValueFromKeyDefinition();
            string kdvalue = "01";

            // The discount picks a key value through the substitution segment, and "01" is used
            // when no row matches.
            l = _db.Execute<StringData>(cmd, new object[] { substance, discount }).ToList();
            if (l.Count > 0)
            {
                kdvalue = l[0].data;
            }

            // Returns 1.0 unless the coverage's component row enables key-definition variance.
            decimal kd = GetKdefVariance(id.Replace("-", " "), (string)o["product_code"], state, codecheck, seq, kdvalue, rate_table);

            // For example, base 10, area 1.2, underwriting 1.1 and variance 0.95 give 12.54 before
            // the mode factor.
            rate = (rate * var * uw_l * kd);

            // A coverage combined with other premiums adds their rates on top.
            // COMBINE_PREMIUM_WITH holds segment ids separated by '/'.
            List<PCOMP_GWCMPAUX> aux = _db.Execute<PCOMP_GWCMPAUX>(Queries.pcomp_gwcmpaux_Combined_SQL(), new object[] { covid, product }).ToList();

            if (aux.Count > 0)
            {
                kd = 1.0M;
                string[] prdArray;
                // For example, "A/B" gives prdArray {"A","B"}. The loop rates A first and then B,
                // advancing id at the end of each pass.
                id = aux[0].COMBINE_PREMIUM_WITH.Trim();
                prdArray = id.Split('/');
                if (prdArray.Length > 0)
                {
                    id = prdArray[0];
                }

                partBrate = 0;
                partBrateModal = 0;

                for (int i = 0; i < prdArray.Length; i++)
                {
                    codecheck = id;

                    kdvalue = "01";

                    l = _db.Execute<StringData>(Queries.GetKeyValueFromKeyDefinition(), new object[] { substance, discount }).ToList();
                    if (l.Count > 0)
                    {
                        kdvalue = l[0].data;
                    }

                    kd = GetKdefVariance(id.Replace("-", " "), (string)o["product_code"], state, codecheck, seq, kdvalue, rate_table);

                    cmd = "SELECT CAST(KR.RATE AS CHAR) as data FROM " + rate_table + " KR WHERE rtrim(SEGMENT_ID) = ? AND SEGT_TYPE = 'PR' AND KR.SEQ = ? AND KR.SEX_CODE =? AND KR.STATE = ?";

                    // The rate table name is spliced into the query text. A state-specific rate is
                    // tried first, then "@@".
                    l = _db.Execute<StringData>(cmd, new object[] { codecheck, seq, gender, state }).ToList();

                    if (l.Count == 0)
                    {
                        l = _db.Execute<StringData>(cmd, new object[] { codecheck, seq, gender, "@@" }).ToList();
                    }

                    partBrate = 0;
                    if (l.Count > 0)
                    {
                        partBrate = Convert.ToDecimal(l[0].data);
                    }

                    // Each part is multiplied by the same underwriting factor as the main rate and
                    // by its own variance. partBrateModal also includes the mode factor.
                    partBrate = partBrate * (GetModifierReRate(codecheck, substance, rate_table, state, seq, System.Convert.ToInt32(zip)));
                    partBrateModal = (partBrate * uw_l * kd * factor);
                    partBrate = (partBrate * uw_l * kd);

                    // partBrate and partBrateModal are reset on every pass, so after the loop they
                    // hold only the last part, while rate holds the sum.
                    rate = rate + partBrate;

                    if (i + 1 < prdArray.Length)
                    {
                        id = prdArray[i + 1];
                    }

                }
            }

            // Copied only here, so every early return above leaves these outputs unchanged.
            heightft_val = heightft;
            heightin_val = heightin;
            weight_val = weight;

            UWClass_val = UWClass;

            // The annual total times the payment-mode factor from GetFactor.
            return rate * factor;
        }


        /**
         * Query DB for StateGuaranteeIssueInfo for StateName.
         * Throws if no valid info is found.
         */
        public gi_info_by_state getGIinfo(string stateName)
        {
            List<gi_info_by_state> giInfo;
            string cmd;
            gi_info_by_state retval = null;

            cmd = Queries.state_gi_rules_SQL();
            var argsVals = new object[] { stateName };

            // Only the first row is used when the state has several.
            giInfo = _db.Execute<gi_info_by_state>(cmd, argsVals).ToList();
          
            if (giInfo != null)
            {
                if (giInfo.Count > 0)
                {
                    retval = giInfo[0];
                }
            }

            if (retval == null)
            {
                throw new System.Exception("NULL Value. Failed to retrieve GI Info for state: " + stateName);
            }
            else if ((retval.state_id < 1) || (retval.state_id > 100))
            {
                // A state_id outside 1 to 100 is treated as invalid and also throws.
                throw new System.Exception("Invalid GI Info retrieved for state: " + stateName + " retval.state_id: " + retval.state_id.ToString());
            }
            return retval;
        }

        /// <summary>
        /// Chooses an underwriting class of "P", "S" or "D" from the build chart row for the
        /// height, the weight, the smoker answer and, for guarantee issue, the state's rules.
        /// Missing answers are reported in errorMsg. UWFactor only ever receives -1 or 0.
        /// </summary>
        public string CalcUWClassPref(bool isGI, gi_info_by_state giInfo, int totalInches, string smoker, int weight, out decimal UWFactor, out string errorMsg)
        {
            errorMsg = string.Empty;
            // "D" is the result unless a rule below assigns a class, and CalculateUWCLSAmount
            // returns -9999 for it.
            string retUWClass = "D";
            string cmd = string.Empty;
            bool isPrefClass = false;
            bool errMessage = true;
            // Only a null smoker counts as unanswered. Any other value, including an empty string,
            // counts as an answer.
            bool isSmokerNull = (smoker == null);
            // Assume flags are in this state until revoked in 'if' below.
            bool requireNoSmoking = true;
            bool requireValidWeight = true;
            bool allow_skip_weight_q = false;
            bool allow_skip_smoker_q = false;

            // Set flags for State-GI Rules
            if (giInfo != null)
            {
                // Without state rules, both requirements stay on and neither question may be
                // skipped.
                requireNoSmoking = giInfo.gi_pref_require_nonSmoker;
                requireValidWeight = giInfo.gi_pref_require_validWeight;
                allow_skip_weight_q = giInfo.allow_skip_weight_q;
                allow_skip_smoker_q = giInfo.allow_skip_smoker_q;
            }

            var argsVals = new object[] { totalInches };

            cmd = Queries.ap_build_chart_Height_SQL();

            UWFactor = -1;

            // With no build chart row for the height, errMessage stays true, so the weight counts
            // as missing.
            var ret = _db.Execute<t_ap_build_chart>(cmd, argsVals).ToList();

            if (ret.Count > 0)
            {
                // A weight of zero or less counts as missing.
                if (weight <= 0)
                {
                    errMessage = true;
                    UWFactor = 0;
                }
                else if ((weight < ret[0].weight_min) || (weight > ret[0].weight_max))
                {
                    // A weight outside the chart's limits counts as answered but is not preferred,
                    // so outside guarantee issue the class stays "D".
                    errMessage = false;

                    UWFactor = 0;
                }
                else if ((weight >= ret[0].weight_pref_min) && (weight <= ret[0].weight_pref_max))
                {
                    errMessage = false;
                    // Within the preferred band the class is decided in the rule block below.
                    isPrefClass = true;
                }
                else
                {
                    errMessage = false;
                    // Within the limits but outside the preferred band gives "S". For guarantee
                    // issue this can still be raised to "P" when valid weight is not required.
                    retUWClass = "S";
                }
            }

            // A class is assigned only when weight is answered or skippable and the smoker
            // question is answered or skippable. Otherwise the class from the weight checks
            // stands.
            if (allow_skip_weight_q || !errMessage)
            {
                if (allow_skip_smoker_q || !isSmokerNull)
                {
                    // Guarantee issue never results in "D". For example, with both requirements
                    // on, a non-smoker in the preferred band gets "P", and a smoker gets "S".
                    if (isGI)
                    {
                        retUWClass = "S";

                        if (requireNoSmoking)
                        {
                            if (requireValidWeight)
                            {
                                if (smoker != "Y" && isPrefClass)
                                {
                                    retUWClass = "P";
                                }
                            }
                            else if (smoker != "Y")
                            {
                                retUWClass = "P";
                            }
                        }
                        else
                        {
                            if (requireValidWeight)
                            {
                                if (isPrefClass)
                                {
                                    retUWClass = "P";
                                }
                            }
                            else
                            {
                                retUWClass = "P";
                            }
                        }
                    }
                    else
                    {
                        // Outside guarantee issue, only the preferred band can reach "P", and
                        // smokers in that band drop to "S".
                        if (isPrefClass)
                        {
                            retUWClass = "P";

                            if (smoker == "Y")
                            {
                                retUWClass = "S";
                            }
                        }
                    }
                }
            }

            // Both messages can be appended, each followed by a trailing space.
            if (!allow_skip_weight_q && errMessage)
            {
                errorMsg += "Missing required field: Height/Weight ";
            }

            if (!allow_skip_smoker_q && isSmokerNull)
            {
                errorMsg += "Missing required field: Tobacco Use ";
            }
            return retUWClass;
        }

        /// <summary>
        /// Returns the key-definition variance factor for a segment, seq and key value, or 1.0. The
        /// factor is read only when the first component row for the coverage has KDEF_VARIANCE set
        /// to "Y".
        /// </summary>
        private decimal GetKdefVariance(string id, string product_code, string state, string prseg, int seq, string kdvalue, string rate_table)
        {
            decimal retval = 1.0M;

            // The coverage id is normalized to its bare form: hyphens become spaces and the "KD_"
            // and "_spouse" markers are removed.
            var complist = Get_PCOMP_By_Product_Data(id.Replace("-", " ").Replace("KD_", "").Replace("_spouse", ""), product_code, state);

            if (complist.Count > 0)
            {
                var info = complist.FirstOrDefault();
                if (info != null)
                {
                    if (info.KDEF_VARIANCE == "Y")
                    {
                        string cmd = Queries.KDEF_VARIANCE_SQL(rate_table);
                        var l2 = _db.Execute<StringData>(cmd, new object[] { prseg, seq, kdvalue }).ToList();

                        if (l2.Count > 0)
                        {
                            retval = Convert.ToDecimal(l2[0].data);
                        }
                    }
                }
            }
            complist = null;
            return retval;
        }

        /// <summary>
        /// Like GetKdefVariance, but it needs only that a component row exists, and it reads the
        /// factor for an explicit variance id. iter_filter is handed to the query builder as extra
        /// SQL text.
        /// </summary>
        private decimal GetVarianceBasedOnVarianceId(string id, string product_code, string state, string prseg, int seq, string kdvalue, string rate_table, string variance_id, string iter_filter)
        {
            decimal retval = 1.0M;

            var complist = Get_PCOMP_By_Product_Data(id.Replace("-", " ").Replace("KD_", "").Replace("_spouse", ""), product_code, state);

            if (complist.Count > 0)
            {
                var info = complist.FirstOrDefault();
                if (info != null)
                {
                    string cmd = Queries.VARIANCE_SQL_FROM_VARIANCE_ID(rate_table, iter_filter);
                    var l2 = _db.Execute<StringData>(cmd, new object[] { prseg, variance_id, seq }).ToList();

                    if (l2.Count > 0)
                    {
                        retval = Convert.ToDecimal(l2[0].data);
                    }
                }
            }
            complist = null;
            return retval;
        }

        /// <summary>
        /// Maps a zip to an area id from the product's area list. When exactly one area exists, it
        /// is returned without looking at the zip. rerate switches to the MF area query.
        /// </summary>
        private int GetAreaRange(int zipCode, string product_code, string state, int seq, string gender, string rate_table, bool rerate = false)
        {
            int retval = zipCode;
            int index = INVALID_AREA_ID;

            List<int> iListZipCodes = GetAreaIDs(product_code, state, seq, rate_table, rerate);

            if (iListZipCodes.Count() == 1)
            {
                retval = iListZipCodes[0];
            }
            else
            {
                // GetAreaIDs returns ids in descending order, and a negative result is read as the
                // complement of the insertion point. With areas 30, 20, 10: zip 20 gives 20, zip 15
                // gives 10 and zip 25 gives 20 (the next smaller one), and zip 5 or 35 gives
                // INVALID_AREA_ID.
                index = Helpers.BinarySearch(iListZipCodes, zipCode);

                if (index >= 0)
                {
                    retval = iListZipCodes[index];
                }
                else if (~index == iListZipCodes.Count)
                {
                    retval = INVALID_AREA_ID;
                }
                else
                {
                    index = ~index;

                    // The last position has no smaller area after it, so it is rejected.
                    if (index < 0 || index >= (iListZipCodes.Count() - 1))
                    {
                        retval = INVALID_AREA_ID;
                    }
                    else
                    {
                        retval = iListZipCodes[index + 1];
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Accepts five digits, optionally followed by a hyphen or space and four more digits. Only
        /// the first five are used, and the zip is valid only when it maps to an area id greater
        /// than zero, so area 0 counts as invalid here.
        /// </summary>
        public bool IsValidAreaID(string product, string state, int seq, string gender, string zip, string rate_table)
        {
            if (!new Regex(@"^\d{5}(?:[-\s]\d{4})?$").IsMatch(zip))
            {
                return false;

            }
            else
            {
                if (GetAreaRange(Convert.ToInt32(zip.Substring(0, 5)), product, state, seq, gender, rate_table) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        #region HelperMethods
        /// <summary>
        /// Returns the area ids for a product, state and seq in the query's order. Values that do
        /// not parse as integers or fall below MIN_VALID_AREA_ID are skipped.
        /// </summary>
        private List<int> GetAreaIDs(string product_code, string state, int seq, string rate_table, bool rerate = false)
        {
            List<int> retval = new List<int>();

            string cmd = Queries.GetAreaIDs_SQL(rate_table);

            if (rerate)
            {
                cmd = Queries.GetMFAreaIDs_SQL(rate_table);
            }

            var argsVals = new object[] { product_code, state, seq };

            // Parameters are bound in the order product_code, state, seq, so both query builders
            // must use the same placeholder order.
            var ret = _db.Execute<IntData>(cmd, argsVals).ToList();

            if (ret.Count() > 0)
            {
                foreach (var item in ret)
                {
                    int id = INVALID_AREA_ID;

                    if (int.TryParse(item.data.ToString(), out id))
                    {
                        if (id >= MIN_VALID_AREA_ID)
                        {
                            retval.Add(id);
                        }
                    }
                }
            }
            return retval;
        }

       
        #endregion HelperMethods
        }
    }
