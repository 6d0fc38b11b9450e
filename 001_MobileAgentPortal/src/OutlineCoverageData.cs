/*
 * Holds one question row, with its display and required conditions, and hands it to the
 * question-handling code through explicit IQuestions members that read its public fields. The
 * interface's xml_question_value is an auto-property with its own storage, separate from
 * outline_question_value. xml_response returns an empty string in place of null, and isVisible is
 * a plain auto-property that starts false.
 */
using SQLite;

using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class OutlineCoverageData : IQuestions
    {
        private string xmlResponse = null;

        public string display_condition { get; set; }
        public int id { get; set; }
        public string question_text { get; set; }
        public string control_type { get; set; }
        public int? section_id { get; set; }
        public string benefit_code { get; set; }
        public string outline_question_value { get; set; }
        public string outline_question_text { get; set; }
        public int product_id { get; set; }
        public string mapping_object { get; set; }
        public string mapping_field { get; set; }
        public bool isVisible { get; set; }
        public bool question_required { get; set; }
        public string question_required_condition { get; set; }

        //IQuestions Members
        string IQuestions.xml_mapping_object
        {
            get { return mapping_object; }
        }

        string IQuestions.xml_mapping_field
        {
            get
            {
                return mapping_field;
            }
        }

        /// <summary>
        /// Reads section_id.Value, so a null section_id throws InvalidOperationException here.
        /// </summary>
        int IQuestions.xml_section_id
        {
            get { return section_id.Value; }
        }

        /// <summary>
        /// Always empty; this type has no mapping name type field.
        /// </summary>
        string IQuestions.xml_mapping_name_type
        {
            get { return ""; }
        }

        long IQuestions.xml_question_ID
        {
            get { return section_id.Value; }
        }

        /// <summary>
        /// The id as text, e.g. 3 gives "3".
        /// </summary>
        string IQuestions.xml_question_name
        {
            get { return id.ToString(); }
        }

        string IQuestions.xml_question_value { get; set; }

        public string xml_response
        {
            get
            {
                return xmlResponse != null ? xmlResponse.ToString() : "";
            }

            set
            {
                xmlResponse = value;
            }
        }

        public string xml_control_type
        {
            get
            {
                return control_type;
            }
        }
    }
}
