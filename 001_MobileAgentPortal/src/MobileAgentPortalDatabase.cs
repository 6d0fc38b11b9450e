using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;

namespace MobileAgentPortal
{
    public partial class DRABEVODatabase
    {

        private static object locker = new object();

        /// <summary>
        /// Returns the id of the single saved policy for a quote, or -1 when none exists; more than
        /// one match throws. The id is cast to int, so ids above int.MaxValue are truncated before
        /// widening back to long.
        /// </summary>
        public long GetSavePolicyId(long quote_id)
        {
            string savedpolicySQL = "select id, data, quote_id from savedPolicies where quote_id = ?";
            List<savedPolicies> result = _db.Execute<savedPolicies>(savedpolicySQL, quote_id).ToList();

            if (result.Count > 1)
                throw new Exception("Invalid quote id. Returned more than one.");
            else if (result.Count == 1)
                return (int)result.First().id;
            else
                return -1;

        }

        /// <summary>
        /// Returns the first matching saved policy, or null when the query finds no rows.
        /// </summary>
        public savedPolicies GetSavedPolicy(long id)
        {
            string savedpolicySQL = Queries.GetSavedPoliciesBySavedPolicyId_SQL();
            List<savedPolicies> result = _db.Execute<savedPolicies>(savedpolicySQL, id).ToList();

            if (result.Count > 0)
                return result.First();
            else
                return null;

        }

        /// <summary>
        /// Returns the data column of the first row for this id, or null when there are no rows.
        /// </summary>
        public string GetCompareToolBenefits(long id)
        {
            string savedpolicySQL = Queries.GetCompareToolBenefits_SQL();
            List<savedPolicies> result = _db.Execute<savedPolicies>(savedpolicySQL, id).ToList();

            if (result.Count > 0)
                return result.First().data;
            else
                return null;

        }

        public void DeleteQuote(string quoteid)
        {
            string savedpolicySQL = Queries.DeleteQuote();
            _db.Execute<savedPolicies>(savedpolicySQL, quoteid);
        }

        /// <summary>
        /// Deletes a categories row by primary key under the shared static lock and echoes back the
        /// id it was given.
        /// </summary>
        public int DeleteItem(int id)
        {
            lock (locker)
            {
                _db.Delete<categories>(id);
                return id;
            }
        }

        public List<products> GetProductByProductCode(string product_code)
        {
            object[] sQLiteConnectionString = { product_code };
            string strSQl = Queries.GetProductByProductCode_SQL();
            return _db.Execute<products>(strSQl, sQLiteConnectionString).ToList();
        }

        public List<Screen_Navigation> GetScreenNavigation(List<products> selectedProduct)
        {
            string strSQl = Queries.GetScreenNavSQL(selectedProduct);
            return _db.Execute<Screen_Navigation>(strSQl).ToList();
        }

        public void SerializeCachedData(Dictionary<string, object> cachedData)
        {
            _db.SerializeAndSaveCacheddata(cachedData);
        }

        public Dictionary<string, object> DeserializeCachedData()
        {
            return _db.DeserializeCachedData();
        }

        /// <summary>
        /// Results are sorted newest first by id in memory, whatever order the query returns.
        /// </summary>
        public List<savedPolicies> GetSavedPoliciesbyAgentcode(string agent_code)
        {
            string strSQl = Queries.GetSavedPolicies_SQL();
            return _db.Execute<savedPolicies>(strSQl, agent_code).ToList().OrderByDescending(o => o.id).ToList();
        }

        public List<savedPolicies> GetSavedPolicies()
        {
            string strSQl = Queries.GetSavedPolicies_SQL();
            return _db.Execute<savedPolicies>(strSQl).ToList().OrderByDescending(o => o.id).ToList();
        }

        public List<policies> GetSavedPolicyNumbers(long savedPolicyId)
        {
            object[] sQLiteConnectionString = { savedPolicyId };
            string strSQl = Queries.GetSavedPolicyNumbers_SQL();
            return _db.Execute<policies>(strSQl, sQLiteConnectionString).ToList();
        }

        /// <summary>
        /// Builds a text map of gender to height entries, e.g. rows
        /// (F,60,100,150),(F,61,105,155),(M,60,110,160) give
        /// "f:{60:[100,150],61:[105,155]},m:{60:[110,160]}". Rows must arrive grouped by gender, or
        /// a gender key repeats.
        /// </summary>
        public string GetSerializedBuildChart_old()
        {
            string cancerBuildChart = Queries.GetCancerBuildChart();
            List<t_ap_build_chart_cancer> build_chart = _db.Execute<t_ap_build_chart_cancer>(cancerBuildChart).ToList();
            StringBuilder sb = new StringBuilder(string.Empty);
            string _gender = string.Empty;
            foreach (t_ap_build_chart_cancer _data in build_chart)
            {
                if (string.Equals(_data.gender, _gender, StringComparison.OrdinalIgnoreCase))
                {
                    sb.Append(string.Format(",{0}:[{1},{2}]", _data.height, _data.weight_min, _data.weight_max));
                }
                else
                {
                    // An empty _gender means this is the first row, so no closing brace for a
                    // previous gender group is written.
                    if (string.IsNullOrEmpty(_gender))
                    {
                        sb.Append(string.Format("{0}:{{{1}:[{2},{3}]", _data.gender.ToLower(), _data.height, _data.weight_min, _data.weight_max));
                    }
                    else
                    {
                        sb.Append(string.Format("}},{0}:{{{1}:[{2},{3}]", _data.gender.ToLower(), _data.height, _data.weight_min, _data.weight_max));
                    }
                    _gender = _data.gender;
                }
            }
            // Closes the last gender group; with no rows the result is an empty string.
            if (build_chart.Count > 0)
            {
                sb.Append("}");
            }
            return sb.ToString();

        }

        /// <summary>
        /// Builds one chart per product that has a build_chart, keyed by id:
        /// "id:{gender:{height:[min,max],...},...},...". Returns "" when no product has a chart.
        /// </summary>
        public string GetSerializedBuildChart()
        {
            string cancerBuildChart = Queries.GetCancerBuildChart();
            // The first query string is overwritten here, so only the product build chart list is
            // executed.
            cancerBuildChart = Queries.GetProductBuildCharts_SQL();
            List<products> igobjList = _db.Execute<products>(cancerBuildChart).ToList();
            cancerBuildChart = "";
            foreach (products igobj in igobjList)
            {
                if (igobj.build_chart != null && igobj.build_chart != "")
                {
                    cancerBuildChart += Queries.GetCancerBuildChart(igobj.id, igobj.build_chart);

                    cancerBuildChart += " union ";
                }
            }
            if (cancerBuildChart.Length > 0)
            {
                // Removes the trailing " union " (7 characters) so the combined statement ends
                // with a semicolon.
                cancerBuildChart = cancerBuildChart.Substring(0, cancerBuildChart.Length - 7) + ";";
                List<t_ap_build_chart_cancer> build_chart = _db.Execute<t_ap_build_chart_cancer>(cancerBuildChart).ToList();
                // Grouping relies on id order; OrderBy is stable, so rows within one id keep their
                // query order and must already be grouped by gender.
                var sortedbuild_chart = build_chart.OrderBy(o => o.id);
                StringBuilder sb = new StringBuilder(string.Empty);
                string _gender = string.Empty;
                int lastid = 0;
                foreach (t_ap_build_chart_cancer _data in sortedbuild_chart)
                {
                    // lastid starts at 0, so a chart whose id is 0 would be appended to the
                    // previous group instead of opening a new one.
                    if (lastid == _data.id)
                    {
                        if (string.Equals(_data.gender, _gender, StringComparison.OrdinalIgnoreCase))
                        {
                            sb.Append(string.Format(",{0}:[{1},{2}]", _data.height, _data.weight_min, _data.weight_max));
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(_gender))
                            {
                                sb.Append(string.Format("{0}:{{{1}:[{2},{3}]", _data.gender.ToLower(), _data.height, _data.weight_min, _data.weight_max));
                            }
                            else
                            {
                                sb.Append(string.Format("}},{0}:{{{1}:[{2},{3}]", _data.gender.ToLower(), _data.height, _data.weight_min, _data.weight_max));
                            }
                            _gender = _data.gender;
                        }
                    }
                    else
                    {
                        // A new id starts with its own gender group; the previous id's gender and
                        // outer maps are closed by the "}}" prefix.
                        _gender = "";
                        if (sb.Length == 0)
                        {
                            sb.Append(_data.id.ToString() + ":{");
                        }
                        else
                        {
                            sb.Append("}}," + _data.id.ToString() + ":{");
                        }
                        sb.Append(string.Format("{0}:{{{1}:[{2},{3}]", _data.gender.ToLower(), _data.height, _data.weight_min, _data.weight_max));
                        _gender = _data.gender;
                        lastid = _data.id;
                    }
                }
                if (build_chart.Count > 0)
                {
                    // Closes the last gender map and the last id map.
                    sb.Append("}}");
                }
                return sb.ToString();
            }
            else
                return "";
        }

        /// <summary>
        /// Maps a coverage id through the benefits segment and then the state substitution segment,
        /// keeping the previous value when a lookup is empty, and returns "question: display name"
        /// for key k and value val.
        /// </summary>
        public string GetKeyDefDescription(string covid, int k, string val, string state)
        {
            string ret = "";
            try
            {

                // Dashes in the coverage id are matched as spaces in the segment lookup.
                string strCovid = covid.Replace("-", " ");

                List<StringData> segmentIdInt = _db.Execute<StringData>(Queries.GetSegmentIdFromBenefitsSegment_SQL(), strCovid).ToList();

                if (segmentIdInt.Count > 0)
                {
                    strCovid = segmentIdInt[0].data;
                }
                var getSegmentSegmentSCRN = Queries.GetSegmentIdFromSubstitutionSegment_SQL();
                segmentIdInt= _db.Execute<StringData>(getSegmentSegmentSCRN, strCovid, state).ToList();

                if (segmentIdInt.Count > 0)
                {
                    strCovid = segmentIdInt[0].data;
                }
                var getKeyDef = Queries.GetKeyDefinitionsForCoverage_SQL();

                List<KeyDefinitions> keyDefs = _db.Execute<KeyDefinitions>(getKeyDef, strCovid).ToList();


                // FirstOrDefault returns null when nothing matches, so the member access throws
                // and the catch returns "".
                ret = keyDefs.Where(p => p.question_name.Trim() != "" && p.KEY_NUM == k && p.KD_VALUE == val).FirstOrDefault().question_name + ": " + keyDefs.Where(p => p.DISP_NAME.Trim() != "" && p.KEY_NUM == k && p.KD_VALUE == val).FirstOrDefault().DISP_NAME;

                // Descriptions whose question name starts with "config:" (any case) are hidden by
                // returning "".
                return ret.ToLower().StartsWith("config:")?"":ret ;
            }
            catch (Exception ex)
            {
                return ret;
            }

        }

        /// <summary>
        /// Builds a flat list "height:[min,max],..." with no gender grouping; the leading comma of
        /// the first entry is removed below.
        /// </summary>
        public string GetSerializedMedSuppBuildChart()
        {
            string cancerBuildChart = Queries.GetBasicMedsuppBuildChart();
            List<t_ap_build_chart> build_chart = _db.Execute<t_ap_build_chart>(cancerBuildChart).ToList();
            StringBuilder sb = new StringBuilder(string.Empty);
            string _gender = string.Empty;
            foreach (t_ap_build_chart _data in build_chart)
            {


                sb.Append(string.Format(",{0}:[{1},{2}]", _data.height, _data.weight_min, _data.weight_max));

            }
            if (build_chart.Count > 0)
            {
                sb.Remove(0, 1);
            }
            return sb.ToString();

        }
    }

    public class MaxId
    {
        public long id { get; set; }

        public MaxId() { }
    }

    public class IntData
    {
        public int data { get; set; }

        public IntData() { }
    }

    public class StringData
    {
        public string data { get; set; }

        public StringData() { }
    }

    public class GroupData
    {
        public string group { get; set; }
        public string id { get; set; }

        public GroupData() { }
    }

    public class AgentInfoData
    {
        public int agent_id { get; set; }
        public string company { get; set; }
        public string division { get; set; }
        public string agent_nbr { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string middle_name { get; set; }
        public string email { get; set; }
        public string status_code { get; set; }
        public DateTime status_date { get; set; }

        public AgentInfoData() { }
    }

    public class Helpers
    {
        private const string NOT_SORTED = "List is not Sorted!";
        private const string THREAD_ERROR = "List is being changed by another thread!";

        /// <summary>
        /// Searches an ascending list and returns the index of item, or the bitwise complement of
        /// an insertion point, like List&lt;int&gt;.BinarySearch. Lists whose first and last values
        /// differ but are not otherwise sorted are not detected.
        /// </summary>
        public static int BinarySearch(List<int> list, int item)
        {
            int returnValue = 0;

            int initAwayValue = list.Count;
            returnValue = ~initAwayValue;

            //Beginning of the list is 0
            int beginValue = 0;
            int endValue = 0;
            int midValue = 0;
            int oldMidValue = 0;
            bool done = false;


            //check count is zero in list
            if (0 >= initAwayValue)
            {
                returnValue = ~initAwayValue;
            }
            //check value equal to item in the list
            else if (1 == initAwayValue)
            {
                returnValue = BinarySearch1Item(list, item);
            }
            //check value in list is equal
            else if (list[beginValue] == list[initAwayValue - 1])
            {
                foreach (int i in list)
                {
                    if (i != list[beginValue])
                    {
                        throw new Exception(NOT_SORTED);//Values in vector are different and not sorted.
                    }
                }

                //have a list with repeating number values
                returnValue = BinarySearch1Item(new List<int>() { list[beginValue] }, item);
            }

            else
            {
                // A descending list sets beginValue past endValue; the loop below handles either
                // ordering when picking the middle.
                if (list[beginValue] > list[initAwayValue - 1])
                {
                    beginValue = initAwayValue - 1;
                }
                else if (list[beginValue] < list[initAwayValue - 1])
                {
                    endValue = initAwayValue - 1;
                }
                else //cannot have the same value greater and smaller
                {
                    int min = list[beginValue];
                    int max = list[initAwayValue - 1];
                    //more than one different number in the list
                    //this should never happen, not accounting for threading, exception as a result of threads.
                    throw new Exception(THREAD_ERROR);//List is being changed by another thread!
                }

                //want value to equal the higher number in the list
                if (item == list[endValue])
                {
                    returnValue = endValue;
                }
                //the middle value of number in list
                else if (item == list[beginValue])
                {
                    returnValue = beginValue;
                }
                else if (item > list[endValue])
                {
                    returnValue = ~initAwayValue; //if statement false will return complement of int ~4=-5
                }
                else if (item < list[beginValue])
                {
                    returnValue = ~beginValue;
                }
                else
                {
                    // Each pass narrows the range toward midValue; an unchanged midValue means the
                    // range can no longer shrink and the item is absent.
                    while (false == done && beginValue != endValue)
                    {
                        oldMidValue = midValue;
                        if (endValue > beginValue)
                        {
                            //mid value is the begin minus the end of list divided by 2 equals the begin of list
                            midValue = ((endValue - beginValue) / 2) + beginValue;
                        }
                        else
                        {
                            //mid value is the begin minus the end of list divided by 2 equals the begin of list
                            midValue = ((beginValue - endValue) / 2) + endValue;
                        }

                        if (item == list[beginValue]) //check the start of list
                        {
                            done = true;
                            returnValue = beginValue; //set return value to the begin of the list
                        }
                        else if (item == list[endValue]) //check the end of the list
                        {
                            done = true;
                            returnValue = endValue; //set return value to the end of the list
                        }
                        else if (item == list[midValue]) //check the middle value 
                        {
                            done = true;
                            returnValue = midValue;//set return value to the middle of the list
                        }
                        else if (oldMidValue == midValue) //check same number value with no matches
                        {
                            done = true;
                            // The complement of endValue marks the insertion point, e.g. item 5 in
                            // [2,4,6,8] gives ~2 = -3.
                            returnValue = ~endValue; //signal that it can't find the number ~5=-6
                        }
                        else if (item > list[midValue]) //check value is greater than middle value
                        {
                            if (beginValue != midValue)
                                beginValue = midValue; //set our start of values to the middle of the values
                            else
                                beginValue = endValue;
                        }
                        else if (item < list[midValue]) //not equal to start, end or middle
                        {
                            if (endValue != midValue)
                                endValue = midValue;
                            else
                                beginValue = endValue;

                        }
                        else
                        {
                            throw new Exception(THREAD_ERROR);//list being changed by another thread!
                        }//end else
                    }//end done is true and doesn't equal end of list values
                     //item is not found in list
                    if (false == done)
                    {
                        returnValue = ~endValue; //set int to complement of -5 = item to move forward in list
                    }

                } //end item in list
            } //end else

            return returnValue;
        }
        ///<summary>
        ///Looks for the item in a vector with a count of 1 and returns it's location.
        ///If the item does not exist, returns the compliment of where it would need to be added.
        ///No item exists, therefore there currently would be one item.
        ///Item inserted is designated as index 0, so that is the value passed back as the compliment.
        ///</summary>
        private static int BinarySearch1Item(List<int> list, int item)
        {
            int returnValue = 0;
            int beginValue = 0;    //start of list
            int endValue = list.Count;      //end of list 

            if (endValue != 1)
                throw new Exception("Count is larger than 1!");
            if (item == list[beginValue])
                returnValue = beginValue;
            else if (item < list[beginValue])
                returnValue = -1;
            else if (item > list[beginValue])
                returnValue = ~endValue;
            else // (item == list[0] == list[numOfValues-1])
            {
                throw new Exception(THREAD_ERROR);//vectors are being changed by another thread!
            }
            return returnValue;
        }

        /// <summary>
        /// Returns age in fractional years, or -1 when either date is null or the arithmetic
        /// throws. Example: born 15 Jan 2000, today 20 Mar 2030 gives 30 years, 2 months, 5 days,
        /// so 30 + (2 + 5/31)/12 ≈ 30.180.
        /// </summary>
        public static decimal calculateAgeFromBirthday(DateTime? birthday, DateTime? currentDay)
        {
            /* ================================================================================= */
            /* calculateAgeFromBirthday() - Start */
            /* ================================================================================= */
            Decimal retVal = Decimal.MinusOne; /* Set the return variable to an impossible number */

            try
            {
                if (birthday.HasValue && currentDay.HasValue)
                {
                    TimeSpan spanOfTime = currentDay.Value.Subtract(birthday.Value); /* get the difference in the 2 days */
                    DateTime dummyDay = DateTime.MinValue + spanOfTime; /* Add the difference to min possible value to be used a a comparison date */

                    DateTime birthDay_datetime = birthday.Value; /* get the birthdate in a datetime format */
                    DateTime currDay_datetime = currentDay.Value; /* get the current date in a datetime format */

                    /* get attributes of the comparison date */
                    double age_years = dummyDay.Year - 1; /* subtract 1 from year because we started with DateTime.MinValue which is year 1 */
                    double age_months = dummyDay.Month - 1; /* subtract 1 from month because we started with DateTime.MinValue which is month 1 */
                    double age_days = dummyDay.Day - 1; /* subtract 1 frmo day because we started with DateTime.MinValue which is day 1 */

                    /* The following determines the age using the months/days between the birthdate and current date */
                    age_months = (currDay_datetime.Month - birthDay_datetime.Month);
                    age_years = (currDay_datetime.Year - birthDay_datetime.Year);

                    // The month does not count until the birth day of the month is reached.
                    if (currDay_datetime.Day < birthDay_datetime.Day) { age_months--; }

                    if (age_months < 0)
                    {
                        age_years--;
                        age_months = age_months + 12;
                    }

                    // Days left after adding the whole years and months to the birth date.
                    age_days = (currDay_datetime.Subtract(birthDay_datetime.AddMonths(Convert.ToInt32((age_years * 12) + age_months)))).Days;

                    // Despite its name, this is the number of days in the current month, used to
                    // turn leftover days into a fraction of a month.
                    double monthsInCurrentYear = DateTime.DaysInMonth(currentDay.Value.Year, currentDay.Value.Month);
                    retVal = Convert.ToDecimal(age_years + ((age_months + (age_days / monthsInCurrentYear)) / 12));  /* calculcate age in years, months and days = 1 month */
                    // When leftover days fill a whole month or more, 0.08 years (about one month)
                    // is taken off.
                    if ((age_days / monthsInCurrentYear) >= 1)
                    {
                        retVal = retVal - Convert.ToDecimal(0.08);
                    }
                }
            }
            catch (Exception e)
            {
                retVal = Decimal.MinusOne; /* Set the return variable to an impossible number */
            }

            /* ================================================================================= */
            /* calculateAgeFromBirthday() - End */
            /* ================================================================================= */
            return retVal;
        }
    }//End Helpers Class

    /// <summary>
    /// Two questions are equal when section_id and id match; as a side effect both then get
    /// question_is_required set to the OR of the two flags.
    /// </summary>
    public class PageQuestionsComparer : IEqualityComparer<PageQuestions>
    {
        public bool Equals(PageQuestions pq1, PageQuestions pq2)
        {
            if (pq1.section_id == pq2.section_id && pq1.id == pq2.id)
            {
                pq1.question_is_required = pq1.question_is_required | pq2.question_is_required;
                pq2.question_is_required = pq1.question_is_required;
            }
            return (pq1.section_id == pq2.section_id && pq1.id == pq2.id);
        }


        /// <summary>
        /// The hash uses only section_id and id, so questions that Equals treats as equal hash
        /// the same.
        /// </summary>
        public int GetHashCode(PageQuestions p)
        {
            return (p.section_id + p.id);
        }
    }
    public class savedPolicies
    {
        private string _policyStatus;
        /// <summary>
        /// Ignore keeps these members out of the SQLite table mapping.
        /// </summary>
        [Ignore]
        public string PolicyStatus { get { return _policyStatus; } set { _policyStatus = value; } }

        private string _policyLabel;
        [Ignore]
        public string PolicyLabel { get { return _policyLabel; } set { _policyLabel = value; } }

        [PrimaryKey]
        public long id { get; set; }
        [NotNull]
        public long quote_id { get; set; }
        /// <summary>
        /// data is mapped to a column limited to 30000 characters.
        /// </summary>
        [NotNull]
		[MaxLengthAttribute(30000)]
        public string data { get; set; }
        [NotNull]
        public DateTime submit_date { get; set; }
        [NotNull]
        [MaxLengthAttribute(50)]
        public string Status { get; set; }

        [Ignore]
        public string agentcode { get; set; }
        [Ignore]
        public Boolean IsComplete { get; set; }
        [Ignore]
        public string Key { get; set; }

    }
}
