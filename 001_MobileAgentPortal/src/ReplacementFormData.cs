/*
 * Holds one replacement form question row and hands it to the question-handling code through
 * explicit IQuestions members that read its public fields. xml_question_value reads and writes
 * replacement_question_value, so an answer set through the interface is stored in that field.
 * isVisible and xml_response wrap private fields that start as false and null, and xml_response
 * returns an empty string in place of null.
 */
using SQLite;

using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class ReplacementFormData : IQuestions
    {
        private bool is_Visible = false;
        private string xmlResponse = null;

        public int id { get; set; }
        public string question_text { get; set; }
        public string control_type { get; set; }
        public int? section_id { get; set; }
        public string replacement_question_id { get; set; }
        public string replacement_question_value { get; set; }
        public string replacement_question_text { get; set; }
        public int product_id { get; set; }
        public string mapping_object { get; set; }
        public string mapping_field { get; set; }

        /// <summary>
        /// The display rule and the required rule each come as a bool plus a condition string; this
        /// class only stores them.
        /// </summary>
        public bool replacement_question_is_condition_display { get; set; }
        public string replacement_question_display_condition { get; set; }
        public bool replacement_question_is_condition_required { get; set; }
        public bool replacement_question_required { get; set; }
        public string replacement_question_required_condition { get; set; }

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
        /// Reads section_id.Value, so it throws InvalidOperationException when section_id is null.
        /// </summary>
        int IQuestions.xml_section_id
        {
            get { return section_id.Value; }
        }

        /// <summary>
        /// Always empty for this type.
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
        /// The id as text, e.g. 15 gives "15".
        /// </summary>
        string IQuestions.xml_question_name
        {
            get { return id.ToString(); }
        }

        string IQuestions.xml_question_value
        {
            get
            {
                return replacement_question_value;
            }

            set
            {
                replacement_question_value = value;
            }
        }

        public bool isVisible
        {
            get
            {
                return is_Visible;
            }

            set
            {
                is_Visible = value;
            }
        }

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
