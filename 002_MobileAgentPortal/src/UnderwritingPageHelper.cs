#region Using Directives

using TelraNo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
#if PORTABLE
using Xamarin.Forms;
#endif

#endregion

namespace MobileAgentPortal
{
    public class UnderwritingPageHelper
    {
        public static bool _showReplacementForm = false;
        public static bool _showReplacementFormSpouse = false;
        public static bool _showReplacementFormDependents = false;

        const string LABEL = "label";
        const string SELECT = "select";
        const string CALENDAR = "calendar";
        const string TABLE = "table";
        const string TABLECELL = "tablecell({0})";
        const string TABLECKBX = "tableckbx({0})";
        const string NAMEINFO_INSURED = "NameInfo[0]";
        const string NAMEINFO_SPOUSE = "NameInfo[1]";
        const string CANCER_INSURED = "CancerIN";
        const string CANCER_SPOUSE = "CancerSP";
        const string CANCER_DEPENDENT = "CancerDEP";
        const string HEART_ATTACK_STROKE_INSURED = "HASIN";
        const string HEART_ATTACK_STROKE_SPOUSE = "HASSP";
        const string HEART_ATTACK_STROKE_DEPENDENT = "HASDEP";
        const string ACCIDENT_INSURED = "AccidentIN";
        const string ACCIDENT_SPOUSE = "AccidentSP";
        const string ICU_IN = "ICUIN";
        const string ICU_SP = "ICUSP";
        const char TABLE_SPLIT_CHAR = '|';
        const int MAX_ROWS = 12;

        public static List<HealthQuestion> GenerateQuestions(string productCode, string state, bool addSpouse, bool addDependent, Screen_Navigation screen, out string clientSideValidation, DRABEVODatabase dbData, PortalOutputPolicy policyXML, out string clientSideFunction, int policiesCount = 0, bool HTMLSBrowsers = false)
        {
            List<HealthQuestion> questionsVisible = new List<HealthQuestion>();

            try
            {
                Dictionary<string, bool> conditionEvaluations = new Dictionary<string, bool>();
                List<HealthQuestion> healthQuestions = dbData.GetHealthQuestions(productCode, state).ToList();

                if (HTMLSBrowsers || policyXML.PolicySource == "UWP")
                {
                    healthQuestions.RemoveAll(r => r.mapping_field != null && r.mapping_field.Contains("Signature") && !r.mapping_field.Contains("SignatureTextBox"));
                }
                else if (policyXML.PolicySource != "UWP")
                {
                    healthQuestions.RemoveAll(r => r.mapping_field != null && r.mapping_field.Contains("SignatureTextBox"));
                }

                healthQuestions.Where(hq => (hq.mapping_name_type == null || (hq.mapping_name_type.Trim() == ""))).Select(q => { q.mapping_name_type = "IN"; return q; }).ToList();

                if (addSpouse || addDependent)
                {
                    ReplicateSelectQuestionsForDependents(ref healthQuestions, addSpouse, addDependent, screen);
                    ReplicateTableQuestionsForSpouse(ref healthQuestions, addSpouse, addDependent);
                }

                StringBuilder sbDisplayConditions = new StringBuilder();
                StringBuilder sbHTMLFunction = new StringBuilder();
                int CurrentScreen = 0;
                bool first = true;

                for (int index = 0; index < healthQuestions.Count; index++)
                {
                    if (first)
                    {
                        if (!conditionEvaluations.ContainsKey(healthQuestions[index].hq_display_condition))
                        {
                            conditionEvaluations.Add(healthQuestions[index].hq_display_condition, Validator.ComputeCondition(healthQuestions[index].hq_display_condition, true, policyXML, productCode));
                        }

                        if (healthQuestions[index].xml_control_type == "signature" && Queries.isSqliteContext)
                        {
                            healthQuestions[index].isVisible = false;
                        }
                        if (conditionEvaluations.ContainsKey(healthQuestions[index].hq_display_condition))
                        {
                            healthQuestions[index].isVisible = conditionEvaluations[healthQuestions[index].hq_display_condition];
                        }


                        if (!healthQuestions[index].isVisible && addSpouse && healthQuestions[index].control_type != SELECT)
                        {
                            string hqDisplayConditionSpouse = healthQuestions[index].hq_display_condition.Replace(NAMEINFO_INSURED, NAMEINFO_SPOUSE).Replace(CANCER_INSURED, CANCER_SPOUSE).Replace(ACCIDENT_INSURED, ACCIDENT_SPOUSE).Replace(HEART_ATTACK_STROKE_INSURED, HEART_ATTACK_STROKE_SPOUSE).Replace(ICU_IN, ICU_SP);
                            if (!conditionEvaluations.ContainsKey(hqDisplayConditionSpouse))
                            {
                                conditionEvaluations.Add(hqDisplayConditionSpouse, Validator.ComputeCondition(hqDisplayConditionSpouse, true, policyXML, productCode));
                            }
                            healthQuestions[index].isVisible = conditionEvaluations[hqDisplayConditionSpouse];
                        }
                        if (!healthQuestions[index].isVisible && healthQuestions[index].control_type != SELECT && addDependent)
                        {
                            string hqDisplayConditionDependent = healthQuestions[index].hq_display_condition.Replace(HEART_ATTACK_STROKE_INSURED, HEART_ATTACK_STROKE_DEPENDENT)?.Replace(CANCER_INSURED, CANCER_DEPENDENT);
                            if (!conditionEvaluations.ContainsKey(hqDisplayConditionDependent))
                            {
                                conditionEvaluations.Add(hqDisplayConditionDependent, Validator.ComputeCondition(hqDisplayConditionDependent, true, policyXML, productCode));
                            }
                            healthQuestions[index].isVisible = conditionEvaluations[hqDisplayConditionDependent];
                        }
                        healthQuestions[index].hq_required_condition = healthQuestions[index].hq_required_condition == null ? string.Empty : healthQuestions[index].hq_required_condition;
                        healthQuestions[index].hq_required = Validator.ComputeCondition(healthQuestions[index].hq_required_condition.Split('#')[0], healthQuestions[index].hq_required, policyXML, productCode);

                        if (healthQuestions[index].hq_required_condition.IndexOf('#') != -1 && healthQuestions[index].isVisible && healthQuestions[index].control_type != TABLE)
                        {
                            sbDisplayConditions.Append(Validator.GetClientSideScriptForRequiredValidation(healthQuestions[index].hq_required_condition, GetClientSideId(healthQuestions[index]), HTMLSBrowsers));
                        }

                        // Hook for javaScript function calls based on condition in Health Interview Page
                        if (healthQuestions[index].isVisible == true && healthQuestions[index].hq_function != null && healthQuestions[index].health_question_value == "Y")
                        {
                            sbHTMLFunction.Append(healthQuestions[index].hq_function);
                            if (addSpouse == true)
                            {
                                // Duplicate Function for Spouse when Insured Selected
                                sbHTMLFunction.Append(healthQuestions[index].hq_function.Replace("$IN", "$SP").Replace("you are not", "applicant 2/spouse is not"));
                            }

                        }
                    }

                    first = true;
                    first = PolicyXMLHelper.PerformSignatureVisibilityLogic(screen, healthQuestions.ToList<IQuestions>(), CurrentScreen, first, healthQuestions[index], policyXML);

                    if (healthQuestions[index].isVisible)
                    {
                        questionsVisible.Add(healthQuestions[index]);
                    }
                }

                // Release 10 - Considering huge memory usage for Java Script creation, trying to free up memory once the function execution is completed
                conditionEvaluations = null;
                healthQuestions = null;

                if (questionsVisible.Any(q => q.control_type == TABLE))
                {
                    sbDisplayConditions.Append(CreateTableCellsForVisibleQuestions(ref questionsVisible));
                }

                clientSideValidation = sbDisplayConditions.ToString();
                clientSideFunction = sbHTMLFunction.ToString();
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("UnderwritingPageHelper.GenerateQuestions()", ex);
                questionsVisible = null;
                clientSideValidation = string.Empty;
                clientSideFunction = string.Empty;
            }

            return questionsVisible;
        }

        public static string GetClientSideId(HealthQuestion healthQuestion)
        {
            string clientSideId = string.Empty;
            if (healthQuestion.control_type == SELECT)
            {
                clientSideId = string.Format("{0}${1}${2}", healthQuestion.xml_question_ID, healthQuestion.health_question_value, healthQuestion.mapping_name_type);
            }
            else
            {
                clientSideId = healthQuestion.xml_question_ID + "$" + healthQuestion.mapping_name_type;
            }

            return clientSideId;
        }

        public static void ReplicateSelectQuestionsForDependents(ref List<HealthQuestion> HealthQuest, bool replicateForSpouse, bool replicateForDependent, Screen_Navigation screen)
        {
            // replication for select options with duplicate_deps set as 'true' and text inputs / date inputs adjacent to them
            // Example : "Have you been treated for Cancer ?
            //           "Applicant/Insured     Applicant2/Spouse   Dependent
            //              NO      |(textbox)     YES  |(Calender)    NO"
            if (!(replicateForSpouse || replicateForDependent))
            {
                return;
            }
            int dummyVariablesAdded = 0;

            for (int row = 1; row < HealthQuest.Count - 1; row++)
            {
                if (HealthQuest[row].control_type == CALENDAR || HealthQuest[row].control_type == "textbox")
                {
                    if (HealthQuest[row - 1].control_type == LABEL || HealthQuest[row - 1].control_type == "header")
                    {
                        // add a dummy variable to be used as marker for css to start from the new label. CSS Structure : <div><div:<label><div li : select></div><div li:text></div></div></div>
                        // because they can pull both rows in single div only. so use dummy place holders
                        HealthQuest.Insert(row, new HealthQuestion() { control_type = SELECT, id = int.MinValue + ++dummyVariablesAdded, question_text = (int.MinValue + dummyVariablesAdded).ToString() });
                        row++;
                    }
                }
            }

            List<string> distinctQuestions = null;
            List<string> questionsWithDuplicateDateOption = null;
            List<string> questionsWithDuplicateTextOption = null;



            // find the rows where question needs to be replicated with label "Dependent" and select option as "Dependent"

            distinctQuestions = HealthQuest.Where(Q => Q.control_type == SELECT && (((Q.duplicate_deps.HasValue && Q.duplicate_deps.Value) && replicateForDependent) || ((Q.duplicate_spouse.HasValue && Q.duplicate_spouse.Value) && replicateForSpouse))).Select(x => x.question_text).Distinct().ToList();

            // get rows with date options to be replicated
            questionsWithDuplicateDateOption = HealthQuest.Where(Q => Q.control_type == CALENDAR && (((Q.duplicate_deps.HasValue && Q.duplicate_deps.Value) && replicateForDependent) || ((Q.duplicate_spouse.HasValue && Q.duplicate_spouse.Value) && replicateForSpouse))).Select(x => x.question_text).Distinct().ToList();

            // get rows with text options to be replicated
            questionsWithDuplicateTextOption = HealthQuest.Where(Q => (Q.control_type.StartsWith("textbox")) && (((Q.duplicate_deps.HasValue && Q.duplicate_deps.Value) && replicateForDependent) || ((Q.duplicate_spouse.HasValue && Q.duplicate_spouse.Value) && replicateForSpouse))).Select(x => x.question_text).Distinct().ToList();

            List<string> labels = distinctQuestions;
            foreach (var t in questionsWithDuplicateDateOption)
            {
                labels.Add(t);
            }
            foreach (var t in questionsWithDuplicateTextOption)
            {
                labels.Add(t);
            }

            if (labels != null)
            {
                foreach (var label in labels)
                {
                    List<HealthQuestion> lst = HealthQuest.FindAll(X => X.question_text == label);
                    if (lst == null)
                        continue;

                    // Get Single instance so can get the next instance so question and options are added if the replicated text/date options count more than 2.
                    List<HealthQuestion> DistinctHQ = lst.GroupBy(x => x.id).Select(group => group.First()).ToList();

                    foreach (var thq in DistinctHQ)
                    {

                        int index = HealthQuest.IndexOf(thq);
                        if (index < 0)
                            continue;



                        // add a hidden row for label
                        HealthQuest.Insert(index, new HealthQuestion() { control_type = LABEL, question_text = label, id = thq.id, hq_display_condition = thq.hq_display_condition, section_id = thq.section_id, health_question_id = thq.health_question_id , hq_pdfmapping = thq.hq_pdfmapping, pshq_pdfmapping = thq.pshq_pdfmapping , is_replacement = thq.is_replacement });

                        // get the number of options that are selected for replication. find the select
                        List<HealthQuestion> selects = HealthQuest.Where(hq => hq.control_type == SELECT && hq.question_text == label).ToList();

                        // replicate the text/date option rows that follow the selects
                        for (int j = index + selects.Count + 1; j < HealthQuest.Count; j++)
                        {

                            if (!((HealthQuest[j].control_type == CALENDAR) || (HealthQuest[j].control_type.StartsWith("textbox"))))
                                break;
                            if ((replicateForSpouse && HealthQuest[j].duplicate_spouse == true) || (replicateForDependent && HealthQuest[j].duplicate_deps == true))
                                selects.Add(HealthQuest[j]);

                        }

                        // iterate thru replicate options for each dependent need to be inserted into the array
                        for (int j = 1; j <= ((replicateForDependent && replicateForSpouse) ? 2 : 1); j++)
                        {
                            foreach (var s in selects)
                            {
                                // replicate dependent only selects or if the select is duplicate_deps spouse with close to "Dependent" label
                                if ((j == 2 && !s.duplicate_deps.Value))
                                    continue;
                                // insert these options as multiple rows into the questions list
                                // label : this is the row which provides inline label in the flow
                                // Each select needs : xml_question_value, id, mapping_name_type, 
                                HealthQuest.Insert(++index, new HealthQuestion()
                                {
                                    question_text = s.control_type == SELECT ? (j == 1 ? LABELS.INSURED : LABELS.DEPENDENT) : ((s.control_type == CALENDAR || s.control_type.StartsWith("textbox")) ? s.question_text + " (" + (j == 1 ? LABELS.INSURED : LABELS.DEPENDENT) + ")" : s.question_text),
                                    control_type = s.control_type,
                                    id = s.id,
                                    health_question_id = s.health_question_id,
                                    xml_question_value = s.xml_question_value,
                                    health_question_text = s.health_question_text,
                                    health_question_value = s.health_question_value,
                                    section_id = s.section_id,
                                    mapping_name_type = j == 1 ? MAPPINGS.INSURED : MAPPINGS.DEPENDENT,
                                    hq_display_condition = j == 1 ? s.hq_display_condition : s.hq_display_condition?.Replace(HEART_ATTACK_STROKE_INSURED, HEART_ATTACK_STROKE_DEPENDENT)?.Replace(CANCER_INSURED, CANCER_DEPENDENT),
                                    hq_required_condition = s.hq_required_condition,
                                    hq_required = s.hq_required,
                                    valid_answer = s.valid_answer,
                                    valid_condition = s.valid_condition,
                                    err_message = s.err_message,
                                    hq_pdfmapping = s.hq_pdfmapping,
                                    pshq_pdfmapping = s.pshq_pdfmapping,
                                    is_replacement = s.is_replacement
                                });

                            }

                        }

                        // leave gap between label and select options

                        if (selects.Count > 2 || (selects[0].control_type == CALENDAR || selects[0].control_type.StartsWith("textbox")))
                        {
                            HealthQuest.Insert(++index, new HealthQuestion() { question_text = string.Empty, control_type = "newline", isVisible = true, section_id = selects[0].section_id, hq_display_condition = "" });
                        }
                        for (int tmp = index + 1; tmp < HealthQuest.Count && ((HealthQuest[tmp].control_type == CALENDAR) || (HealthQuest[tmp].control_type.StartsWith("textbox")) || (HealthQuest[tmp].control_type == SELECT && HealthQuest[tmp].question_text == label)); tmp++)
                        {
                            if (HealthQuest[tmp].duplicate_spouse == true) { HealthQuest[tmp].mapping_name_type = replicateForSpouse ? MAPPINGS.SPOUSE : MAPPINGS.DEPENDENT; }
                            if (replicateForSpouse)



                                HealthQuest[tmp].hq_display_condition = HealthQuest[tmp].hq_display_condition?.Replace(NAMEINFO_INSURED, NAMEINFO_SPOUSE)?.Replace(CANCER_INSURED, CANCER_SPOUSE)?.Replace(HEART_ATTACK_STROKE_INSURED, HEART_ATTACK_STROKE_SPOUSE)?.Replace(ACCIDENT_INSURED, ACCIDENT_SPOUSE)?.Replace(ICU_IN, ICU_SP);
                            else
                                HealthQuest[tmp].hq_display_condition = HealthQuest[tmp].hq_display_condition?.Replace(HEART_ATTACK_STROKE_INSURED, HEART_ATTACK_STROKE_DEPENDENT)?.Replace(CANCER_INSURED, CANCER_DEPENDENT);
                            if (replicateForDependent)
                                HealthQuest[tmp].hq_required_condition = HealthQuest[tmp].hq_required_condition?.Replace(MAPPINGS.INSURED, (replicateForSpouse && HealthQuest[tmp].duplicate_spouse.Value) ? MAPPINGS.SPOUSE : MAPPINGS.DEPENDENT);
                            // for other controls like select, calender and textboxes need to add the respective suffixes in their display names
                            if (HealthQuest[tmp].control_type == SELECT)
                            {

                                HealthQuest[tmp].question_text = replicateForSpouse ? LABELS.APPL2 : LABELS.DEPENDENT;
                            }

                            if ((HealthQuest[tmp].control_type == CALENDAR || HealthQuest[tmp].control_type.Contains("textbox")) && HealthQuest[tmp].question_text.IndexOf("(Applicant") < 0 && HealthQuest[tmp].question_text.IndexOf("(Insured") < 0)
                            {
                                if (HealthQuest[tmp].question_text.IndexOf("(Applicant 2/Spouse") < 0 && (replicateForSpouse) && screen.category_id.ToString() != "18")
                                {
                                    HealthQuest[tmp].question_text = HealthQuest[tmp].question_text + " (Applicant 2/Spouse)";
                                    continue;
                                }
                                if (HealthQuest[tmp].question_text.IndexOf("(Dependent") < 0 && (replicateForDependent))
                                    HealthQuest[tmp].question_text = HealthQuest[tmp].question_text + " (Dependent)";
                            }


                        }

                    }

                }

            }
            for (int i = 2; i < HealthQuest.Count; i++)
            {
                if (HealthQuest[i - 1].health_question_id == 0 && HealthQuest[i].control_type == LABEL)
                {
                    HealthQuest[i].question_text = "";

                }

            }
            // remove dummy questions added for the replicated questions
            while (dummyVariablesAdded > 0)
            {
                HealthQuest.RemoveAll(q => q.id == int.MinValue + dummyVariablesAdded);
                dummyVariablesAdded--;
            }
        }

        public static void ReplicateTableQuestionsForSpouse(ref List<HealthQuestion> HealthQuest, bool replicateForSpouse, bool replicateForDependent)
        {
            var index = 0;
            var duplicateTableQuestions = HealthQuest.Where(q => q.control_type == TABLE && (q.duplicate_spouse.HasValue && q.duplicate_spouse.Value)).ToList();
            if (replicateForSpouse)
            {
                foreach (var question in duplicateTableQuestions)
                {
                    var question2 = new HealthQuestion { control_type = question.control_type, question_text = question.question_text + "(Applicant 2/Spouse)", hq_display_condition = question.hq_display_condition, hq_required_condition = question.hq_required_condition?.Replace("IN", "SP"), health_question_id = question.health_question_id, id = question.id, xml_question_value = question.xml_question_value, health_question_text = question.health_question_text, section_id = question.section_id, mapping_name_type = question.section_id + "$SP", hq_pdfmapping = question.hq_pdfmapping, pshq_pdfmapping = question.pshq_pdfmapping, is_replacement = question.is_replacement };
                    index = HealthQuest.IndexOf(question);
                    HealthQuest[index].question_text = HealthQuest[index].question_text + "(Insured)";
                    HealthQuest[index].mapping_name_type = question.section_id + "$IN";
                    HealthQuest.Insert(index + 1, question2);
                }
            }
            if (replicateForDependent)
            {
                duplicateTableQuestions = HealthQuest.Where(q => q.control_type == TABLE && (q.duplicate_deps.HasValue && q.duplicate_deps.Value)).ToList();
                foreach (var question in duplicateTableQuestions)
                {
                    var question3 = new HealthQuestion
                    {
                        control_type = question.control_type,
                        question_text = question.question_text.Contains("Insured") ? question.question_text.Replace("Insured", "Dependent") : question.question_text + "(Dependent)",
                        hq_display_condition = question.hq_display_condition,
                        hq_required_condition = question.hq_required_condition?.Replace("IN", "K1"),
                        health_question_id = question.health_question_id,
                        id = question.id,
                        xml_question_value = question.xml_question_value,
                        health_question_text = question.health_question_text,
                        section_id = question.section_id,
                        mapping_name_type = question.section_id + "$K1",
                        hq_pdfmapping = question.hq_pdfmapping,
                        pshq_pdfmapping = question.pshq_pdfmapping,
                        is_replacement = question.is_replacement
                    };
                    index = HealthQuest.IndexOf(question);
                    if (!replicateForSpouse)
                    {
                        HealthQuest[index].question_text = HealthQuest[index].question_text + "(Insured)";
                        HealthQuest[index].mapping_name_type = question.section_id + "$IN";
                    }
                    else
                    {
                        index += 1;
                    }
                    HealthQuest.Insert(index + 1, question3);
                }
            }
        }

        public static string CreateTableCellsForVisibleQuestions(ref List<HealthQuestion> visibleHealthQuestions)
        {
            var tableQuestions = visibleHealthQuestions.Where(q => q.control_type == TABLE).ToList();
            var sb = new StringBuilder();
            foreach (var question in tableQuestions)
            {
                int currentIndex = visibleHealthQuestions.IndexOf(question);
                var columnHeaders = question.question_text.Split(TABLE_SPLIT_CHAR);
                for (int row = 0; row < MAX_ROWS; row++)
                {
                    for (int col = 0; col < columnHeaders.Length; col++)
                    {
                        int uniqueId = (question.id * 100) + (row * columnHeaders.Length) + col;
                        var cell = new HealthQuestion { control_type = string.Format(TABLECELL, columnHeaders.Length), question_text = columnHeaders[col], isVisible = row == 0, hq_required = false, section_id = question.section_id, id = uniqueId, mapping_name_type = question.mapping_name_type, health_question_id = question.health_question_id, hq_pdfmapping = question.hq_pdfmapping, pshq_pdfmapping = question.pshq_pdfmapping, hq_required_condition = row == 0 ? question.hq_required_condition : string.Empty };
                        visibleHealthQuestions.Insert(currentIndex + col + 1, cell);

                        if (!string.IsNullOrWhiteSpace(cell.hq_required_condition))
                        {
                            sb.Append(Validator.GetClientSideScriptForRequiredValidation(cell.hq_required_condition, cell.xml_question_ID + "$" + cell.mapping_name_type, false));
                        }
                    }
                }

                // remove validation from the parent
                question.hq_required_condition = string.Empty;
            }
            return sb.ToString();
        }

        public static void SaveHealthQuestions(string data, NavigationContentPage ncp, PortalOutputPolicy policyXML, Screen_Navigation currentScreen)
        {
            var policy = PolicyXMLHelper.GetPolicyByProduct(ncp.ContentScreenNavigation.prod_code, policyXML);
            ClearHealthQuestions(policy);

            var questions = ncp.ScreenQuestions.ToList<IQuestions>();
            var healthQuestions = new List<HealthQuestion>();
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(questions), healthQuestions);
            var questionsVisible = healthQuestions.Where(o => o.mapping_object != "" && o.mapping_object != null).ToList<HealthQuestion>();
            PopulateUnderwritingQuestionsWithResponse(data, questionsVisible, currentScreen);
            PolicyXMLHelper.CreateAndAddToPolicyXML(questionsVisible.ToList<IQuestions>(), currentScreen, policyXML);

            if (policy != null)
            {
                foreach (KeyValuePair<string, JToken> response in JObject.Parse(data))
                {
                    var hqId = response.Key.ToString().Split('$')[0];
                    string hqName = string.Empty;

                    var question = questions.FirstOrDefault(o => o.xml_question_ID.ToString() == hqId) as HealthQuestion;
                    if (question != null)
                    {
                        var question1 = healthQuestions.First(o => o.xml_question_ID.ToString() == hqId);
                        hqName = question.xml_question_name;
                        SetFlagToShowReplacementForm(healthQuestions, response, hqId);

                        PolicyHealthQuestion hq = new PolicyHealthQuestion();
                        hq.QId = hqName;
                        hq.HealthQuestionId = hqId;
                        hq.Response = response.Value.ToString();
                        hq.Hq_pdfmapping = question1.hq_pdfmapping;
                        hq.Pshq_pdfmapping = question1.pshq_pdfmapping;
                        hq.Control_type = question1.control_type;

                        if (!string.IsNullOrWhiteSpace(hq.Response))
                        {
                            AddHealthQuestion(policy, response, hq);
                        }

                        if (question.control_type.StartsWith(TABLE))
                        {
                            hq.CellNumber = question.id % 100;
                        }
                    }
                }
                SetPortalOutputReplacmentFlags(policyXML, currentScreen);
            }
        }

        private static void SaveHealthQuestions(string data, List<HealthQuestion> questions, string productCode, PortalOutputPolicy policyXML, Screen_Navigation currentScreen, Screen_Navigation previousScreen, ref bool showReplacementForm, ref bool showReplacementFormSpouse, ref bool showReplacementFormDependents)
        {
            var policy = PolicyXMLHelper.GetPolicyByProduct(productCode, policyXML);
            ClearHealthQuestions(policy);

            var questionsList = questions.ToList<IQuestions>();
            var healthQuestions = new List<HealthQuestion>();
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(questionsList), healthQuestions);
            var questionsVisible = healthQuestions.Where(o => o.mapping_object != "" && o.mapping_object != null).ToList<HealthQuestion>();
            PopulateUnderwritingQuestionsWithResponse(data, questionsVisible, currentScreen);
            PolicyXMLHelper.CreateAndAddToPolicyXML(questionsVisible.ToList<IQuestions>(), currentScreen, policyXML);

            if (policy != null)
            {
                foreach (KeyValuePair<string, JToken> response in JObject.Parse(data))
                {
                    var hqId = response.Key.ToString().Split('$')[0];


                    if (hqId == "proceedwithoutstp" || hqId == "GuaranteeIssue" || hqId == "EighteenPlus")
                    {
                        continue;
                    }


                    string hqName = string.Empty;

                    var question = questionsList.First(o => o.xml_question_ID.ToString() == hqId) as HealthQuestion;
                    if (question != null)
                    {
                        var question1 = questions.First(o => o.xml_question_ID.ToString() == hqId);

                        hqName = question.xml_question_name;
                        SetFlagToShowReplacementForm(questions, response, hqId, ref showReplacementForm, ref showReplacementFormSpouse, ref showReplacementFormDependents);

                        PolicyHealthQuestion hq = new PolicyHealthQuestion();
                        hq.QId = hqName;
                        hq.HealthQuestionId = hqId;
                        hq.Response = response.Value.ToString();
                        hq.Hq_pdfmapping = question1.hq_pdfmapping;
                        hq.Pshq_pdfmapping = question1.pshq_pdfmapping;
                        hq.Control_type = question1.control_type;

                        if (!string.IsNullOrWhiteSpace(hq.Response))
                        {
                            AddHealthQuestion(policy, response, hq);
                        }

                        if (question.control_type.StartsWith(TABLE))
                        {
                            hq.CellNumber = question.id % 100;
                        }
                    }
                }
                SetPortalOutputReplacmentFlags(policyXML, currentScreen, previousScreen, ref showReplacementForm, ref showReplacementFormSpouse, ref showReplacementFormDependents);
            }
        }

        private static void RemoveReplacementScreen(PortalOutputPolicy policyXML, Screen_Navigation currentScreen, List<Screen_Navigation> screensNavigation)
        {
            var policy = PolicyXMLHelper.GetPolicyByProduct(currentScreen.prod_code, policyXML);
            if (policy != null && policy.PortalOutputPolicyReplacementForm != null && policy.PortalOutputPolicyReplacementForm.ShowReplacementForm == false && policy.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse == false)
            {
                var screen = screensNavigation.SingleOrDefault(r => r.html_file == "Replacement");
                if (screen != null)
                {
                    screensNavigation.Remove(screen);
                }
            }
        }

        public static void SetFlagToShowReplacementForm(List<HealthQuestion> questions, KeyValuePair<string, JToken> response, string id)
        {
            if (questions.Where(o => o.xml_question_ID.ToString() == id).First().is_replacement)
            {
                var question = questions.Where(o => o.xml_question_ID.ToString() == id).First().question_text;
                {

                    string insuredID = "";
                    if (response.Key.ToString().Split('$').Length == 2)
                    {
                        insuredID = response.Key.ToString().Split('$')[1];
                    }

                    if (insuredID == "IN")
                    {
                        _showReplacementForm = _showReplacementForm == true ? _showReplacementForm : response.Value.ToString() == "Y";
                    }
                    else if (insuredID == "SP")
                    {
                        _showReplacementFormSpouse = _showReplacementFormSpouse == true ? _showReplacementFormSpouse : response.Value.ToString() == "Y";
                    }
                    else if (insuredID == "K1")
                    {
                        _showReplacementFormDependents = _showReplacementFormDependents == true ? _showReplacementFormDependents : response.Value.ToString() == "Y";
                    }
                }
            }
        }


        public static void SetFlagToShowReplacementForm(List<HealthQuestion> questions, KeyValuePair<string, JToken> response, string id, ref bool showReplacementForm, ref bool showReplacementFormSpouse, ref bool showReplacementFormDependents)
        {
            if (questions.Where(o => o.xml_question_ID.ToString() == id).First().is_replacement)
            {
                var question = questions.Where(o => o.xml_question_ID.ToString() == id).First().question_text;
                {

                    string insuredID = "";
                    if (response.Key.ToString().Split('$').Length == 2)
                    {
                        insuredID = response.Key.ToString().Split('$')[1];
                    }

                    if (insuredID == "IN")
                    {
                        showReplacementForm = showReplacementForm == true ? showReplacementForm : response.Value.ToString() == "Y";
                    }
                    else if (insuredID == "SP")
                    {
                        showReplacementFormSpouse = showReplacementFormSpouse == true ? showReplacementFormSpouse : response.Value.ToString() == "Y";
                    }
                    else if (insuredID == "K1")
                    {
                        showReplacementFormDependents = showReplacementFormDependents == true ? showReplacementFormDependents : response.Value.ToString() == "Y";
                    }
                }
            }
        }

        private static void SetPortalOutputReplacmentFlags(PortalOutputPolicy policyXML, Screen_Navigation currentScreen)
        {
            var policy = PolicyXMLHelper.GetPolicyByProduct(currentScreen.prod_code, policyXML);
            if (policy != null)
            {
                if (policy.PortalOutputPolicyReplacementForm == null)
                {
                    policy.PortalOutputPolicyReplacementForm = new PortalOutputPolicyReplacementForm();
                }
                policy.PortalOutputPolicyReplacementForm.ShowReplacementForm = _showReplacementForm;
                policy.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse = _showReplacementFormSpouse;
                policy.PortalOutputPolicyReplacementForm.ShowReplacementFormDependents = _showReplacementFormDependents;
            }
        }

        private static void SetPortalOutputReplacmentFlags(PortalOutputPolicy policyXML, Screen_Navigation currentScreen, Screen_Navigation previousScreen, ref bool showReplacementForm, ref bool showReplacementFormSpouse, ref bool showReplacementFormDependents)
        {
            var policy = PolicyXMLHelper.GetPolicyByProduct(currentScreen.prod_code, policyXML);
            if (policy != null)
            {
                if (policy.PortalOutputPolicyReplacementForm == null)
                {
                    policy.PortalOutputPolicyReplacementForm = new PortalOutputPolicyReplacementForm();
                }

                policy.PortalOutputPolicyReplacementForm.ShowReplacementForm = showReplacementForm;
                policy.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse = showReplacementFormSpouse;
                policy.PortalOutputPolicyReplacementForm.ShowReplacementFormDependents = showReplacementFormDependents;

                foreach (var pol in policyXML.Policies)
                {
                    if (currentScreen.html_file == "authorizationPage")
                    {

                        policy = PolicyXMLHelper.GetPolicyByProduct(previousScreen.prod_code, policyXML);

                        if (policy != null)
                        {
                            if (policy.PortalOutputPolicyReplacementForm == null)
                            {
                                policy.PortalOutputPolicyReplacementForm = new PortalOutputPolicyReplacementForm();
                            }
                            policy.PortalOutputPolicyReplacementForm.ShowReplacementForm = showReplacementForm;
                            policy.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse = showReplacementFormSpouse;
                            policy.PortalOutputPolicyReplacementForm.ShowReplacementFormDependents = showReplacementFormDependents;
                            break;
                        }
                    }


                    if (pol.ProductCode == currentScreen.prod_code)
                    {
                        pol.PortalOutputPolicyReplacementForm.ShowReplacementForm = showReplacementForm;
                        pol.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse = showReplacementFormSpouse;
                        pol.PortalOutputPolicyReplacementForm.ShowReplacementFormDependents = showReplacementFormDependents;
                        break;
                    }

                    policy = PolicyXMLHelper.GetPolicyByProduct(previousScreen.prod_code, policyXML);

                    if (policy != null)
                    {
                        if (policy.PortalOutputPolicyReplacementForm == null)
                        {
                            policy.PortalOutputPolicyReplacementForm = new PortalOutputPolicyReplacementForm();
                        }
                        policy.PortalOutputPolicyReplacementForm.ShowReplacementForm = showReplacementForm;
                        policy.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse = showReplacementFormSpouse;
                        policy.PortalOutputPolicyReplacementForm.ShowReplacementFormDependents = showReplacementFormDependents;
                        break;
                    }
                }
            }
        }

        public static void ClearHealthQuestions(PortalOutputPoliciesPolicy policy)
        {
            var questions = new List<PolicyHealthQuestion>();
            policy.PolicyHealthQuestionsForInsured = questions.ToArray();
            policy.PolicyHealthQuestionsForSpouse = questions.ToArray();
            policy.PolicyHealthQuestionsForDependents = questions.ToArray();
        }

        public static void AddHealthQuestion(PortalOutputPoliciesPolicy policy, KeyValuePair<string, JToken> response, PolicyHealthQuestion hq)
        {
            List<PolicyHealthQuestion> questions;

            if (response.Key.ToString().Contains("$SP"))
            {
                questions = policy.PolicyHealthQuestionsForSpouse.ToList();
                questions.Add(hq);
                policy.PolicyHealthQuestionsForSpouse = questions.ToArray();
            }
            else if (response.Key.ToString().Contains("$K1"))
            {
                questions = policy.PolicyHealthQuestionsForDependents.ToList();
                questions.Add(hq);
                policy.PolicyHealthQuestionsForDependents = questions.ToArray();
            }
            else
            {
                questions = policy.PolicyHealthQuestionsForInsured.ToList();
                questions.Add(hq);
                policy.PolicyHealthQuestionsForInsured = questions.ToArray();
            }
        }

        public static void PopulateResponse(List<IQuestions> questions, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            List<PolicyHealthQuestion> policyHealthQuestions = new List<PolicyHealthQuestion>();
            var policy = PolicyXMLHelper.GetPolicyByProduct(screen.prod_code, policyXML);
            foreach (var question in questions)
            {
                if (question.xml_mapping_name_type.Contains(MAPPINGS.SPOUSE))
                {
                    policyHealthQuestions = policy.PolicyHealthQuestionsForSpouse != null ? policy.PolicyHealthQuestionsForSpouse.ToList() : new List<PolicyHealthQuestion>();
                }
                else if (question.xml_mapping_name_type.Contains(MAPPINGS.DEPENDENT))
                {
                    policyHealthQuestions = policy.PolicyHealthQuestionsForDependents != null ? policy.PolicyHealthQuestionsForDependents.ToList() : new List<PolicyHealthQuestion>();
                }
                else
                {
                    policyHealthQuestions = policy.PolicyHealthQuestionsForInsured != null ? policy.PolicyHealthQuestionsForInsured.ToList() : new List<PolicyHealthQuestion>();
                }

                if (policyHealthQuestions.Count() > 0)
                {
                    var phq = policyHealthQuestions.Where(o => o.HealthQuestionId == question.xml_question_ID.ToString());
                    if (phq.Count() == 1)
                    {
                        question.xml_response = phq.First().Response;
                        question.isVisible = true;
                    }
                }
            }
        }

        public static void PopulateUnderwritingQuestionsWithResponse(string pInfoResponse, List<HealthQuestion> applQuest, Screen_Navigation screen)
        {
            foreach (KeyValuePair<string, JToken> response in JObject.Parse(pInfoResponse))
            {
                string qname;
                string id;

                qname = response.Key.ToString().Split('$')[0];
                if (qname == "proceedwithoutstp")
                {
                    continue;
                }
                id = (response.Key.ToString().Split('$')[1]);

                foreach (HealthQuestion Q in applQuest.Where(w => w.xml_mapping_name_type.ToString() == id && w.xml_question_ID.ToString() == qname).ToList())
                {
                    Q.xml_question_value = (response.Value).ToString();
                }
            }
        }

        public static string GetUWScreenHtml(string data, string SessionPolicyXml, DRABEVODatabase dbData, DRABEVODatabase dbSavedData, Screen_Navigation currentScreen, List<Screen_Navigation> screensNavigation, PortalOutputPolicy policyXML, List<products> selectedProducts, object showLastPage, IRestService restService, ILoginStoreService loginService, AuthResponse agentInfo , bool sessionSpouseSelected, long sessionSavedPolicyId, int sessionSavedQuoteId, string sessionAgentCode, string sessionKey, int sessionAgentID, List<HealthQuestion> Health_questions, ref bool showReplacementForm, ref bool showReplacementFormSpouse, ref bool showReplacementFormDependents, bool updateData = false, Screen_Navigation NavigationScreen = null , bool HTMLSBrowsers = false)
        {
            var clientSideValidation = string.Empty;
            var clientSideFunction = string.Empty;
            var isSpousePresent = false;
            var isDependentsPresent = false;

            var previousScreen = screensNavigation.Single(ns => ns.screenOrder == currentScreen.screenOrder - 1);
            if (PolicyXMLHelper.GetPolicyByProduct(NavigationScreen.prod_code, policyXML) != null)
            {
                isSpousePresent = PolicyXMLHelper.GetPolicyByProduct(NavigationScreen.prod_code, policyXML).Spouse == "True";
                isDependentsPresent = PolicyXMLHelper.GetPolicyByProduct(NavigationScreen.prod_code, policyXML).Dependents == "True";
            }

            PolicyXMLHelper policyXmlHelper = new PolicyXMLHelper();
            var addSpouse = false;

            if (sessionSpouseSelected)
            {
                addSpouse = true;
            }
            else
            {
                if (PolicyXMLHelper.GetPolicyByProduct(NavigationScreen.prod_code, policyXML).Spouse == "True")
                {
                    addSpouse = true;
                }
            }

            var policiesCount = 0;
            if (NavigationScreen.ScreenName_Order == "Underwriting_2")
            {
                policiesCount = 1;
            }
            if (NavigationScreen.ScreenName_Order == "Underwriting_3")
            {
                policiesCount = 2;
            }


            Health_questions = GenerateQuestions(NavigationScreen.prod_code, policyXML.PolicyControl.IssueState, addSpouse, PolicyXMLHelper.GetPolicyByProduct(NavigationScreen.prod_code, policyXML).Dependents == "True", NavigationScreen, out clientSideValidation, dbData, policyXML, out clientSideFunction, policiesCount, HTMLSBrowsers);
            PopulateResponse(Health_questions.ToList<IQuestions>(), NavigationScreen, policyXML);
            var Health_questApplJson = JsonConvert.SerializeObject(Health_questions, Newtonsoft.Json.Formatting.None);

            if (PolicyXMLHelper.GetSavedPolicyStatus(sessionSavedPolicyId, dbSavedData) != "Submitted")
            {
                if (updateData && data != null)
                {

                    showReplacementForm = false;
                    showReplacementFormSpouse = false;
                    showReplacementFormDependents = false;

                    SaveHealthQuestions(data, Health_questions, NavigationScreen.prod_code, policyXML, currentScreen, previousScreen, ref showReplacementForm, ref showReplacementFormSpouse, ref showReplacementFormDependents);
                    policyXmlHelper.PopulatePolicyXML(data, Health_questions.ToList<IQuestions>(), NavigationScreen, policyXML);

                    if (sessionSavedPolicyId > 0 && sessionSavedPolicyId > 0)
                        PolicyXMLHelper.SavedPolicyUpdate(sessionSavedPolicyId, NavigationScreen, SessionPolicyXml, sessionAgentCode, sessionKey, sessionAgentID,
                            dbSavedData, screensNavigation, policyXML, selectedProducts, showLastPage, restService, loginService, agentInfo);
                }
            }

            StringBuilder TestHTML = new StringBuilder();
            if (!updateData)
            {
                TestHTML = new StringBuilder(new Config().GetHtml("Underwriting"));
                TestHTML = TestHTML.Replace("GetUnderwritingData()", Health_questApplJson);
                TestHTML.Replace("/*insert validation code here*/", clientSideValidation);

                TestHTML.Replace("/*insert validation code here*/".Replace("validation", "function"), clientSideFunction);

                if (PolicyXMLHelper.GetPolicyByProduct(NavigationScreen.prod_code, policyXML).EighteenPlus == "DISCOUNT")
                {
                    TestHTML.Replace("EighteenPlus = 'NONE'", "EighteenPlus = 'DISCOUNT'");
                }
                if (PolicyXMLHelper.GetPolicyByProduct(NavigationScreen.prod_code, policyXML).EighteenPlusSpouse == "DISCOUNT")
                {
                    TestHTML.Replace("EighteenPlusSpouse = 'NONE'", "EighteenPlusSpouse = 'DISCOUNT'");
                }


                if (policyXML.NameInfo[0].GIFlagSet == "True")
                {
                    TestHTML.Replace("GuaranteeIssueSet = false", "GuaranteeIssueSet = true");
                }
                if (policyXML.NameInfo[1].GIFlagSet == "True")
                {
                    TestHTML.Replace("GuaranteeIssueSetSP = false", "GuaranteeIssueSetSP = true");
                }


                if (isSpousePresent | isDependentsPresent)
                {
                    TestHTML.Replace("<!--Replace LINK TO Responsive.css-->", "<link rel=\"stylesheet\" href=\"css/responsive.css\">");
                }
            }
            else if (updateData && data != null)
            {
                TestHTML = new StringBuilder(new Config().GetHtml("Underwriting"));
                TestHTML = TestHTML.Replace("GetUnderwritingData()", Health_questApplJson);
                TestHTML.Replace("/*insert validation code here*/", clientSideValidation);

                TestHTML.Replace("/*insert validation code here*/".Replace("validation", "function"), clientSideFunction);
                if (isSpousePresent | isDependentsPresent)
                {
                    TestHTML.Replace("<!--Replace LINK TO Responsive.css-->", "<link rel=\"stylesheet\" href=\"css/responsive.css\">");
                }
            }

            return TestHTML.ToString();

        }

        private struct LABELS
        {
            public const string INSURED = "Insured";
            public const string APPL2 = "Applicant 2/Spouse";
            public const string DEPENDENT = "Dependent";
            public const string SECONDARY = "Secondary Applicant";
        }

        private struct MAPPINGS
        {
            public const string INSURED = "IN";
            public const string SPOUSE = "SP";
            public const string DEPENDENT = "K1";
            public const string SECONDARY = "SI";
        }
    }
}
