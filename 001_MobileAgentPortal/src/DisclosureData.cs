/*
 * Holds one disclosure question row and hands it to the question-handling code through IQuestions,
 * mostly through explicit members that read the public fields. The interface's xml_question_value
 * is an auto-property with its own storage, so a value set through IQuestions is read back only
 * through IQuestions and is kept apart from disclosure_question_value. isVisible and xml_response
 * wrap private fields.
 */
using SQLite;

using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class DisclosureData : IQuestions
    {
        /// <summary>
        /// Starts false, so a new row reports not visible until isVisible is set.
        /// </summary>
        private bool _isVisible = false;
        private string xmlResponse = null;

        public int product_id { get; set; }
        public int id { get; set; }
        public string question_order { get; set; }
        public string question_text { get; set; }
        public string state_id { get; set; }
        public string disclosure_question_id { get; set; }
        public string disc_question_display_condition { get; set; }
        public string disc_question_required_condition { get; set; }
        public bool disc_question_is_condition_display { get; set; }
        public bool disc_question_is_condition_required { get; set; }
        public bool disc_question_required { get; set; }
        public string control_type { get; set; }
        public int? section_id { get; set; }
        public string disclosure_question_value { get;set;}
        public string disclosure_question_text { get; set; }
        public int? fieldval_order { get; set; }

        public string description { get; set; }
        public string mapping_object { get; set; }
        public string mapping_field { get; set; }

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
        /// Throws InvalidOperationException when section_id is null, since it reads .Value.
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
        /// The id as text, e.g. 7 becomes "7".
        /// </summary>
        string IQuestions.xml_question_name
        {
            get { return id.ToString(); }
        }

        string IQuestions.xml_question_value { get; set; }

        public bool isVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                _isVisible = value;
            }
        }

        public string xml_response
        {
            get
            {
                // A null response, which is the starting state, reads back as an empty string.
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
