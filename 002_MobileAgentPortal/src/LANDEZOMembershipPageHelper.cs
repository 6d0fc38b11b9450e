/*
 * Builds the HTML for one application screen. For each selected product it loads the screen's
 * questions from the database, removes some signature questions, and expands a dependents block
 * into copies for dependents 2 to 9 with an "add dependent" link row. It then merges the products'
 * lists with a comparer and sorts the result. If the policy has no SI name entry, one is made from
 * the SP entry; responses are then populated. Each question's visibility and required flag are
 * computed while client validation script is collected, and the questions, state list and script
 * are substituted into the screen's template. One overload reads products, database and policy
 * from DRABEVOApp's static members; the other takes them as arguments and also fills in name and
 * agent-based placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace MobileAgentPortal
{
    /// <summary>
    /// Holds two GetScreenHtml overloads that repeat the same dependent expansion, merge, sort and
    /// visibility steps, so a change to one of those steps has to be made in both bodies to keep
    /// them alike.
    /// </summary>
    public static class LANDEZOMembershipPageHelper
    {
        /// <summary>
        /// Marks the dependents block: the block runs from the first to the last question carrying
        /// exactly this string, and it is expanded only when ComputeCondition evaluates the string
        /// true for the product code.
        /// </summary>
        private const string DEPENDENTS_CONDITION = "PolicyControl/Dependents==True";
        /// <summary>
        /// Matches each run of digits, used to pull question ids out of a required-condition
        /// string.
        /// </summary>
        private const string REGEXP_INT = @"\d+";
        /// <summary>
        /// Matches a mapping name that is exactly K and one digit, such as K2; a name with a
        /// suffix, such as K2title, does not match.
        /// </summary>
        private const string DEPENDENT_SECTION_MAPPING_NAME_REGEXP = @"^K\d$";
        /// <summary>
        /// Section id given to the original dependent block; the copy for dependent n gets this
        /// plus n minus 1, so dependent 2 gets 1001 and dependent 9 gets 1008.
        /// </summary>
        private const int DEPENDENT_SECTION_BASE = 1000;

        /// <summary>
        /// Returns the template HTML with question JSON, state JSON and validation script filled
        /// in. data must be a JSON object string, or JObject.Parse throws. clientJavascript is
        /// appended to, not reset, and its whole accumulated text is inserted. ScreenQuestions is
        /// replaced with the final list. The shared policy may gain an SI name entry.
        /// </summary>
        public static string GetScreenHtml(string data, Screen_Navigation screen, ref string clientJavascript, ref List<IQuestions> ScreenQuestions)
        {
            // Read only when an SI name entry is built below; a missing key there yields an empty
            // string.
            var spouse = JObject.Parse(data);

            // Accumulates the merged questions across all selected products.
            var checkedQuestions = new List<PageQuestions>();
            foreach (products p in DRABEVOApp.SelectedProducts)
            {
                var _pageQuestions = new List<PageQuestions>();
                // Loads this product's category questions for the screen; the empty list created
                // just above is discarded.
                _pageQuestions = DRABEVOApp.Database.GetApplQuestions(p.category_id, screen.id).ToList<PageQuestions>();

                // Matches are collected first and removed after the loop, because removing from a
                // list inside a foreach over it would throw.
                var signatureNamesToIgnore = new List<PageQuestions>();
                foreach (var _pageQuestion in _pageQuestions)
                {
                    if (_pageQuestion.mapping_field != null && _pageQuestion.mapping_field.Contains("SignatureTextBox"))  // Do not reset Payor Signature & Date, Spouse Signature & Date
                    {
                        // Signature text boxes are removed only when the policy source is not UWP;
                        // for UWP they stay and are hidden and made optional at the end of the
                        // visibility loop.
                        if (DRABEVOApp.PolicyXML[0].PolicySource != "UWP")
                        {
                            signatureNamesToIgnore.Add(_pageQuestion);
                        }
                    }
                }

                foreach (var item in signatureNamesToIgnore)
                {
                    _pageQuestions.Remove(item);
                }

                foreach (var q in _pageQuestions)
                {
                    // Only calendar controls whose type contains an argument list are rewritten,
                    // using the policy's issued date; other controls keep their control_type.
                    if (q.control_type.StartsWith("calendar") && q.control_type.Contains("("))
                    {
                        q.control_type = Validator.GetClientSideTransformationForDate(q.control_type, DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate, false);
                    }
                }

                // Expansion runs only if some question carries the dependents condition and that
                // condition evaluates true for this product code; the && means ComputeCondition is
                // never called for other questions.
                if (_pageQuestions.Any(q =>
                        q.screen_section_condition_display == DEPENDENTS_CONDITION &&
                        Validator.ComputeCondition(DEPENDENTS_CONDITION, false, DRABEVOApp.PolicyXML[0], p.product_code)))
                {
                    // Every question from the first to the last match is treated as the dependent
                    // 1 block, including any between them that lack the condition; both indexes
                    // are valid because Any found a match.
                    int startDependentIndex = _pageQuestions.FindIndex(q =>
                        q.screen_section_condition_display == DEPENDENTS_CONDITION);
                    int endDependentIndex = _pageQuestions.FindLastIndex(q =>
                        q.screen_section_condition_display == DEPENDENTS_CONDITION);
                    // Copies go right after the block, so the original indexes stay valid. Because
                    // this index advances on each insert, the copies for 9 come first, then 8 and
                    // so on down to 2.
                    int insertionPoint = endDependentIndex + 1;

                    // From most to least (start at last index, don't want dependent 1 in the list)
                    // Duplicate the dependent questions, likely only need ~9 dependents in copies
                    for (int dependentIndex = 9; dependentIndex >= 2; dependentIndex--)
                    {
                        for (int originalDependentQuestionIndex = startDependentIndex;
                                 originalDependentQuestionIndex <= endDependentIndex;
                                 originalDependentQuestionIndex++)
                        {
                            // Uses the replace on mapping_name_type because its value is based on the dependent (ex: K2title)
                            var _pageQuestion = _pageQuestions[originalDependentQuestionIndex];
                            // Each copy is a new object holding only the fields listed; others,
                            // such as question_condition_display, question_is_required and
                            // xml_response, keep their defaults. For dependent 3, id 41 with
                            // mapping name K1title becomes id 44, K3title, section 1002. Every "1"
                            // in the mapping name is replaced, not only the dependent digit. The
                            // first question of each copy starts hidden.
                            var _newPageQuestion = new PageQuestions()
                            {
                                question_order = _pageQuestion.question_order,
                                category_id = _pageQuestion.category_id,
                                id = _pageQuestion.id + dependentIndex,
                                question_name = _pageQuestion.question_name,
                                type = _pageQuestion.type,
                                control_type = _pageQuestion.control_type,
                                encrypted = _pageQuestion.encrypted,
                                section_id = DEPENDENT_SECTION_BASE + dependentIndex - 1, // Need to start at 1008
                                order = _pageQuestion.order,
                                display_name = _pageQuestion.display_name,
                                mapping_object = _pageQuestion.mapping_object,
                                mapping_field = _pageQuestion.mapping_field,
                                screen_id = _pageQuestion.screen_id,
                                description = _pageQuestion.description,
                                question_value = _pageQuestion.question_value,
                                cat_ss_categoryId = _pageQuestion.cat_ss_categoryId,
                                screen_section_condition_display = _pageQuestion.screen_section_condition_display,
                                mapping_name_type = _pageQuestion.mapping_name_type.Replace("1", dependentIndex.ToString()),
                                screen_section_order = _pageQuestion.screen_section_order,
                                isVisible = originalDependentQuestionIndex == startDependentIndex ? false : true,
                                question_text = _pageQuestion.question_text,
                                question_condition_required = _pageQuestion.question_condition_required
                            };

                            // Each digit run in the copied condition is read as an id; Int32.Parse
                            // throws if a run is too large for an int.
                            var dependentQuestionIdMatches = Regex.Matches(_newPageQuestion.question_condition_required, REGEXP_INT).GetEnumerator();
                            var dependentQuestionIds = new List<int>();

                            while (dependentQuestionIdMatches.MoveNext())
                            {
                                int number = Int32.Parse(dependentQuestionIdMatches.Current.ToString());
                                dependentQuestionIds.Add(number);
                            }

                            // Ids are replaced from largest to smallest, each only where it stands
                            // as a whole number. For dependent 3, the condition "41" becomes "44";
                            // a shifted id is larger than every id still to come, so none is
                            // shifted twice.
                            dependentQuestionIds = dependentQuestionIds.OrderByDescending(a => a).ToList();

                            foreach (int id in dependentQuestionIds)
                            {
                                // The lookarounds stop a match inside a longer number, so
                                // replacing 4 leaves 41 untouched.
                                _newPageQuestion.question_condition_required =
                                    Regex.Replace(_newPageQuestion.question_condition_required, @"(?<!\d)" + id + @"(?!\d)",
                                        (id + dependentIndex).ToString());
                            }

                            _pageQuestions.Insert(insertionPoint++, _newPageQuestion);
                        }
                    }

                    // Set original dependent section anyway, won't contribute to the dependent title
                    for (int originalIndex = startDependentIndex; originalIndex <= endDependentIndex; originalIndex++)
                    {
                        // The originals become required when they had a required condition, and
                        // the condition is cleared. No client script is then built for them, and
                        // the later ComputeCondition call gets an empty condition with this flag
                        // as its second argument.
                        _pageQuestions[originalIndex].question_is_required =
                            !string.IsNullOrWhiteSpace(_pageQuestions[originalIndex]
                                .question_condition_required);
                        _pageQuestions[originalIndex].question_condition_required = string.Empty;
                        // Section 1000 sorts dependent 1 ahead of the copies in sections 1001 to
                        // 1008.
                        _pageQuestions[originalIndex].section_id = DEPENDENT_SECTION_BASE;
                    }

                    // The link row goes before the originals. Its initializer reads
                    // _pageQuestions[startDependentIndex] before the insert, so it takes the first
                    // original dependent question's screen_section_order. Section 999 and
                    // question_order Int32.MinValue sort it ahead of dependent 1 within that
                    // section order.
                    _pageQuestions.Insert(startDependentIndex, new PageQuestions()
                    {
                        question_order = Int32.MinValue,
                        category_id = -1,
                        id = -1,
                        question_name = "",
                        type = "",
                        control_type = "link",
                        encrypted = false,
                        section_id = 999,
                        order = -1,
                        display_name = "Click to add dependent",
                        mapping_object = "",
                        mapping_field = "",
                        screen_id = Int32.MaxValue,
                        description = "",
                        question_value = "AddDependent(this)",
                        cat_ss_categoryId = -1,
                        screen_section_condition_display = "",
                        mapping_name_type = "", //Only for dependents
                        screen_section_order = _pageQuestions[startDependentIndex].screen_section_order, // Order the link into the dependent section as displayed
                        isVisible = true,
                        question_text = "",
                        question_condition_required = ""
                    });
                }

                // Union keeps the existing list first and adds only questions that
                // PageQuestionsComparer does not treat as equal to one already present, so on a
                // clash the earlier product's question wins.
                if (checkedQuestions.Count > 0)
                {
                    checkedQuestions = checkedQuestions.Union(_pageQuestions, new PageQuestionsComparer()).ToList();
                }
                else
                {
                    // The first product's list becomes the accumulator itself, not a copy.
                    checkedQuestions = _pageQuestions;
                }
            }

            // OrderBy is stable, so questions equal on all three keys keep their merge order.
            checkedQuestions = checkedQuestions.OrderBy(o => o.screen_section_order).ThenBy(o => o.section_id).ThenBy(o => o.question_order).ToList();

            // Working copy of the name entries; it is written back only when an SI entry is added.
            List<PortalOutputPolicyNameInfoName> test = DRABEVOApp.PolicyXML[0].NameInfo.ToList();

            // With no SI entry but an SP entry present, a copy of the SP entry becomes a new SI
            // entry holding names and SSN from data.
            PortalOutputPolicyNameInfoName policyOwner = DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "SI").FirstOrDefault();
            if (policyOwner == null)
            {
                policyOwner = DRABEVOApp.PolicyXML[0].NameInfo.Where(o => o.NameType == "SP").FirstOrDefault();
                if (policyOwner != null)
                {
                    PortalOutputPolicyNameInfoName Deserializepois = new PortalOutputPolicyNameInfoName();

                    // The JSON round trip yields a separate object, so setting NameType does not
                    // alter the SP entry; the instance created on the line above is discarded.
                    Deserializepois = JsonConvert.DeserializeObject<PortalOutputPolicyNameInfoName>(JsonConvert.SerializeObject(policyOwner));
                    Deserializepois.NameType = "SI";
                    // Each field falls back to an empty string when its key is absent; fields not
                    // set here keep the SP entry's values.
                    Deserializepois.SSN = spouse["SpouseSSN$36"] != null ? spouse["SpouseSSN$36"].ToString() : "";

                    Deserializepois.FirstName = spouse["SpouseFirstName$33"] != null ? spouse["SpouseFirstName$33"].ToString() : "";
                    Deserializepois.LastName = spouse["SpouseLastName$32"] != null ? spouse["SpouseLastName$32"].ToString() : "";
                    Deserializepois.MiddleName = spouse["SpouseMidName$34"] != null ? spouse["SpouseMidName$34"].ToString() : "";

                    test.Add((PortalOutputPolicyNameInfoName)Deserializepois);
                    // Replaces the shared policy's array, so later readers of
                    // DRABEVOApp.PolicyXML[0] see the added entry.
                    DRABEVOApp.PolicyXML[0].NameInfo = test.ToArray();
                }
            }

            // Gets the sorted list and the policy after any SI entry is added; the loop below
            // reads xml_response from these same question objects.
            PolicyXMLHelper.PopulateResponse(checkedQuestions.ToList<IQuestions>(), screen, DRABEVOApp.PolicyXML[0]);

            string pageQuestionData;

            foreach (PageQuestions question in checkedQuestions)
            {
                // A null category id becomes -1 as the context argument for ComputeCondition.
                int categoryOrder = question.category_id ?? -1;
                // Exact mapping names K2 to K9 take their visibility from responses, not
                // conditions. K3 is shown only if some question with mapping name K3 has a
                // non-blank xml_response. K1 and all other names use the conditions.
                if (Regex.IsMatch(question.mapping_name_type, DEPENDENT_SECTION_MAPPING_NAME_REGEXP) && question.mapping_name_type != "K1")
                {
                    // Map dependent name (i.e. K2) to question visibility, dependent 1 always visible
                    question.isVisible = checkedQuestions.Any(q => q.mapping_name_type == question.mapping_name_type && !String.IsNullOrWhiteSpace(q.xml_response));
                }
                else
                {
                    // Visible only when both the section and the question display conditions
                    // evaluate true, with true passed as the second argument each time.
                    question.isVisible = Validator.ComputeCondition(question.screen_section_condition_display, true, DRABEVOApp.PolicyXML[0], categoryOrder);

                    question.isVisible &= Validator.ComputeCondition(question.question_condition_display, true, DRABEVOApp.PolicyXML[0], categoryOrder);
                }

                // Turns null into an empty string, so the Split and IndexOf below cannot fail.
                question.question_condition_required =
                    String.IsNullOrEmpty(question.question_condition_required)
                        ? String.Empty
                        : question.question_condition_required;
                // Only the part before the first # is evaluated, with the current flag as the
                // second argument; a condition without # is evaluated whole.
                question.question_is_required =
                    Validator.ComputeCondition(question.question_condition_required.Split('#')[0],
                        question.question_is_required, DRABEVOApp.PolicyXML[0], categoryOrder);

                // Text after # calls for client validation, added only for visible questions. The
                // field name is question_name, then $ and question_value for select controls, then
                // $ and the id: a select named Name with value Value and id 12 gives
                // Name$Value$12.
                if (question.question_condition_required.IndexOf('#') != -1 && question.isVisible)
                {
                    clientJavascript += Validator.GetClientSideScriptForRequiredValidation(question.question_condition_required, 
                        question.question_name + (question.control_type == "select" ? "$" + question.question_value : String.Empty) 
                        + "$" + question.id.ToString());
                }

                // For UWP policies, signature questions stay in the list but are hidden and not
                // required; this runs after the visibility step, so it overrides that result.
                if (question.xml_control_type == "signature")
                {
                    if (DRABEVOApp.PolicyXML[0].PolicySource == "UWP")
                    {
                        question.isVisible = false;
                        question.question_is_required = false;
                    }
                }
            }

            pageQuestionData = JsonConvert.SerializeObject(checkedQuestions, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });

            // Callers get the same question objects that were serialized, with their computed
            // flags.
            ScreenQuestions = checkedQuestions.ToList<IQuestions>();

            var state = JsonConvert.SerializeObject(DRABEVOApp.Database.GetStates().ToArray());
            var htmlData = new Config().GetHtml(screen.html_file);
            // Each placeholder is a plain text replacement; every occurrence is replaced, and a
            // template without one is left unchanged there.
            htmlData = htmlData.Replace("GetAppPageData()", pageQuestionData).Replace("GetStateData()", state).Replace("/*insert validation code here*/", clientJavascript);
            return htmlData;
        }

        /// <summary>
        /// Follows the other overload's steps, but its inputs come from parameters and the SI entry
        /// is added to the passed policyXML. Every signature control is removed, the script starts
        /// empty on each call, and e-health and name placeholders are filled. screen must be given,
        /// because its id and html_file are read.
        /// </summary>
        public static string GetScreenHtml(string data, ref List<PageQuestions> ScreenQuestions, List<products> selectedProducts, DRABEVODatabase dbData, PortalOutputPolicy policyXML, string browserRequest, bool updateData = false, Screen_Navigation screen = null)
        {
            var spouse = JObject.Parse(data);

            var checkedQuestions = new List<PageQuestions>();
            var clientData = "";
            foreach (products p in selectedProducts)
            {
                var _pageQuestions = new List<PageQuestions>();
                _pageQuestions = dbData.GetApplQuestions(p.category_id, screen.id).ToList<PageQuestions>();

                // Unlike the other overload, this looks at control_type and not at the policy
                // source, so no signature-type question reaches the page.
                _pageQuestions.RemoveAll(r => r.control_type.Contains("signature")); // Do not reset Payor Signature & Date, Spouse Signature & Date    

                foreach (var q in _pageQuestions)
                {
                    if (q.control_type.StartsWith("calendar") && q.control_type.Contains("("))
                    {
                        q.control_type = Validator.GetClientSideTransformationForDate(q.control_type, policyXML.PolicyControl.IssuedDate, false);
                    }
                }

                if (_pageQuestions.Any(q =>
                        q.screen_section_condition_display == DEPENDENTS_CONDITION &&
                        Validator.ComputeCondition(DEPENDENTS_CONDITION, false, policyXML, p.product_code)))
                {
                    // The whole span from first to last match is copied, as in the other overload.
                    int startDependentIndex = _pageQuestions.FindIndex(q =>
                        q.screen_section_condition_display == DEPENDENTS_CONDITION);
                    int endDependentIndex = _pageQuestions.FindLastIndex(q =>
                        q.screen_section_condition_display == DEPENDENTS_CONDITION);
                    // Inserts after the block keep startDependentIndex and endDependentIndex valid
                    // while the copies are added.
                    int insertionPoint = endDependentIndex + 1;

                    // From most to least (start at last index, don't want dependent 1 in the list)
                    // Duplicate the dependent questions, likely only need ~9 dependents in copies
                    for (int dependentIndex = 9; dependentIndex >= 2; dependentIndex--)
                    {
                        for (int originalDependentQuestionIndex = startDependentIndex;
                                 originalDependentQuestionIndex <= endDependentIndex;
                                 originalDependentQuestionIndex++)
                        {
                            // Uses the replace on mapping_name_type because its value is based on the dependent (ex: K2title)
                            var _pageQuestion = _pageQuestions[originalDependentQuestionIndex];
                            var _newPageQuestion = new PageQuestions()
                            {
                                question_order = _pageQuestion.question_order,
                                category_id = _pageQuestion.category_id,
                                id = _pageQuestion.id + dependentIndex,
                                question_name = _pageQuestion.question_name,
                                type = _pageQuestion.type,
                                control_type = _pageQuestion.control_type,
                                encrypted = _pageQuestion.encrypted,
                                section_id = DEPENDENT_SECTION_BASE + dependentIndex - 1, // Need to start at 1008
                                order = _pageQuestion.order,
                                display_name = _pageQuestion.display_name,
                                mapping_object = _pageQuestion.mapping_object,
                                mapping_field = _pageQuestion.mapping_field,
                                screen_id = _pageQuestion.screen_id,
                                description = _pageQuestion.description,
                                question_value = _pageQuestion.question_value,
                                cat_ss_categoryId = _pageQuestion.cat_ss_categoryId,
                                screen_section_condition_display = _pageQuestion.screen_section_condition_display,
                                mapping_name_type = _pageQuestion.mapping_name_type.Replace("1", dependentIndex.ToString()),
                                screen_section_order = _pageQuestion.screen_section_order,
                                isVisible = originalDependentQuestionIndex == startDependentIndex ? false : true,
                                question_text = _pageQuestion.question_text,
                                question_condition_required = _pageQuestion.question_condition_required
                            };

                            // Ids found in the copied condition are shifted by the dependent
                            // number, so the condition refers to questions of the same copy.
                            var dependentQuestionIdMatches = Regex.Matches(_newPageQuestion.question_condition_required, REGEXP_INT).GetEnumerator();
                            var dependentQuestionIds = new List<int>();

                            while (dependentQuestionIdMatches.MoveNext())
                            {
                                int number = Int32.Parse(dependentQuestionIdMatches.Current.ToString());
                                dependentQuestionIds.Add(number);
                            }

                            // Ids are replaced from largest to smallest, each only where it stands
                            // as a whole number. For dependent 3, the condition "41" becomes "44";
                            // a shifted id is larger than every id still to come, so none is
                            // shifted twice.
                            dependentQuestionIds = dependentQuestionIds.OrderByDescending(a => a).ToList();

                            foreach (int id in dependentQuestionIds)
                            {
                                _newPageQuestion.question_condition_required =
                                    Regex.Replace(_newPageQuestion.question_condition_required, @"(?<!\d)" + id + @"(?!\d)",
                                        (id + dependentIndex).ToString());
                            }

                            _pageQuestions.Insert(insertionPoint++, _newPageQuestion);
                        }
                    }

                    // Set original dependent section anyway, won't contribute to the dependent title
                    for (int originalIndex = startDependentIndex; originalIndex <= endDependentIndex; originalIndex++)
                    {
                        // The cleared condition means the originals produce no client script;
                        // their requirement comes only from this flag.
                        _pageQuestions[originalIndex].question_is_required =
                            !string.IsNullOrWhiteSpace(_pageQuestions[originalIndex]
                                .question_condition_required);
                        _pageQuestions[originalIndex].question_condition_required = string.Empty;
                        _pageQuestions[originalIndex].section_id = DEPENDENT_SECTION_BASE;
                    }

                    // The argument is built before Insert runs, so screen_section_order comes from
                    // the first original dependent question.
                    _pageQuestions.Insert(startDependentIndex, new PageQuestions()
                    {
                        question_order = Int32.MinValue,
                        category_id = -1,
                        id = -1,
                        question_name = "",
                        type = "",
                        control_type = "link",
                        encrypted = false,
                        section_id = 999,
                        order = -1,
                        display_name = "Click to add dependent",
                        mapping_object = "",
                        mapping_field = "",
                        screen_id = Int32.MaxValue,
                        description = "",
                        question_value = "AddDependent(this)",
                        cat_ss_categoryId = -1,
                        screen_section_condition_display = "",
                        mapping_name_type = "", //Only for dependents
                        screen_section_order = _pageQuestions[startDependentIndex].screen_section_order, // Order the link into the dependent section as displayed
                        isVisible = true,
                        question_text = "",
                        question_condition_required = ""
                    });
                }

                if (checkedQuestions.Count > 0)
                {
                    // On a comparer clash the earlier product's question is kept.
                    checkedQuestions = checkedQuestions.Union(_pageQuestions, new PageQuestionsComparer()).ToList();
                }
                else
                {
                    checkedQuestions = _pageQuestions;
                }

            }

            checkedQuestions = checkedQuestions.OrderBy(o => o.screen_section_order).ThenBy(o => o.section_id).ThenBy(o => o.question_order).ToList();

            List<PortalOutputPolicyNameInfoName> test = policyXML.NameInfo.ToList();

            PortalOutputPolicyNameInfoName policyOwner = policyXML.NameInfo.Where(o => o.NameType == "SI").FirstOrDefault();
            if (policyOwner == null)
            {
                policyOwner = policyXML.NameInfo.Where(o => o.NameType == "SP").FirstOrDefault();
                if (policyOwner != null)
                {
                    PortalOutputPolicyNameInfoName Deserializepois = new PortalOutputPolicyNameInfoName();

                    // The round trip leaves the SP entry in policyXML unchanged.
                    Deserializepois = JsonConvert.DeserializeObject<PortalOutputPolicyNameInfoName>(JsonConvert.SerializeObject(policyOwner));
                    Deserializepois.NameType = "SI";
                    Deserializepois.SSN = spouse["SpouseSSN$36"] != null ? spouse["SpouseSSN$36"].ToString() : "";

                    Deserializepois.FirstName = spouse["SpouseFirstName$33"] != null ? spouse["SpouseFirstName$33"].ToString() : "";
                    Deserializepois.LastName = spouse["SpouseLastName$32"] != null ? spouse["SpouseLastName$32"].ToString() : "";
                    Deserializepois.MiddleName = spouse["SpouseMidName$34"] != null ? spouse["SpouseMidName$34"].ToString() : "";

                    test.Add((PortalOutputPolicyNameInfoName)Deserializepois);
                    // The caller's policy object is modified in place.
                    policyXML.NameInfo = test.ToArray();
                }
            }

            PolicyXMLHelper.PopulateResponse(checkedQuestions.ToList<IQuestions>(), screen, policyXML);

            string pageQuestionData;

            foreach (PageQuestions question in checkedQuestions)
            {
                int categoryOrder = question.category_id ?? -1;
                // K2 to K9 visibility depends on xml_response, so this loop must follow
                // PopulateResponse.
                if (Regex.IsMatch(question.mapping_name_type, DEPENDENT_SECTION_MAPPING_NAME_REGEXP) && question.mapping_name_type != "K1")
                {
                    // Map dependent name (i.e. K2) to question visibility, dependent 1 always visible
                    question.isVisible = checkedQuestions.Any(q => q.mapping_name_type == question.mapping_name_type && !String.IsNullOrWhiteSpace(q.xml_response));
                }
                else
                {
                    question.isVisible = Validator.ComputeCondition(question.screen_section_condition_display, true, policyXML, categoryOrder);

                    question.isVisible &= Validator.ComputeCondition(question.question_condition_display, true, policyXML, categoryOrder);
                }

                question.question_condition_required =
                    String.IsNullOrEmpty(question.question_condition_required)
                        ? String.Empty
                        : question.question_condition_required;
                question.question_is_required =
                    Validator.ComputeCondition(question.question_condition_required.Split('#')[0],
                        question.question_is_required, policyXML, categoryOrder);

                // clientData is local, so script from earlier calls is never carried into this
                // page.
                if (question.question_condition_required.IndexOf('#') != -1 && question.isVisible)
                {
                    clientData += Validator.GetClientSideScriptForRequiredValidation(question.question_condition_required,
                        question.question_name + (question.control_type == "select" ? "$" + question.question_value : String.Empty)
                        + "$" + question.id.ToString());
                }
            }

            pageQuestionData = JsonConvert.SerializeObject(checkedQuestions, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });

            // The caller receives the same list instance that was serialized.
            ScreenQuestions = checkedQuestions;

            var state = JsonConvert.SerializeObject(dbData.GetStates().ToArray());
            var htmlData = new Config().GetHtml(screen.html_file);
            htmlData = htmlData.Replace("GetAppPageData()", pageQuestionData).Replace("GetStateData()", state);
            htmlData = htmlData.Replace("/*insert validation code here*/", clientData);

            // The e-health call is uncommented only when the servicing agent code starts with one
            // of the listed prefixes, compared without regard to case.
            if ("0116EH|011ipad2|011BB123|011CC123|011MOD19|011MODJJ|011MODLL".ToLower().Split('|').Any(a => policyXML.PolicyControl.ServicingAgent.ToLower().StartsWith(a)))
            {
                htmlData = htmlData.Replace("//ShowEhealth()//", "ShowEhealth();");
            }

            // Replaces appname.toLowerCase() with a single-quoted, HTML-escaped JavaScript string
            // of the first name entry's first, middle and last names, lowercased with spaces
            // removed. Names "A B", "C", "D" give 'abcd'. NameInfo[0] and its three name fields
            // must be non-null.
            htmlData = htmlData.Replace("appname.toLowerCase()", JsonConvert.ToString(policyXML.NameInfo[0].FirstName.ToLower().Replace(" ", "") + policyXML.NameInfo[0].MiddleName.ToLower().Replace(" ", "") + policyXML.NameInfo[0].LastName.ToLower().Replace(" ", ""), '\'', StringEscapeHandling.EscapeHtml));

            if (policyXML.PolicyControl.Spouse == "True")
            {
                // Done only when the Spouse flag is the string True; NameInfo[1] and its name
                // fields must then exist and be non-null.
                htmlData = htmlData.Replace("spname.toLowerCase()", JsonConvert.ToString(policyXML.NameInfo[1].FirstName.ToLower().Replace(" ", "") + policyXML.NameInfo[1].MiddleName.ToLower().Replace(" ", "") + policyXML.NameInfo[1].LastName.ToLower().Replace(" ", ""), '\'', StringEscapeHandling.EscapeHtml));
            }
            return htmlData;
        }
    }
}
