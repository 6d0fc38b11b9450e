/*
 * Holds one authorization question row and hands it to the question-handling code through
 * IQuestions. Most IQuestions members are explicit, so they can be reached only through an
 * IQuestions reference, and they read straight from the public fields. xml_question_value reads
 * and writes authorization_question_value, so an answer set through the interface is stored in
 * that field. xml_response returns an empty string in place of null.
 */
using SQLite;
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class AuthData :IQuestions
    {
        /// <summary>
        /// Backing store for xml_response; it starts null, so a new row reads back an empty
        /// response.
        /// </summary>
        private string xmlResponse = null;

        public int id { get; set; }
        public int question_id { get; set; }
        public int product_id { get; set; }

        public string question_order { get; set; }

        public string question_text { get; set; }

        public string state_id { get; set; }

        public string authorization_question_id { get; set; }

        public bool auth_question_required { get; set; }

        public string auth_question_required_condition { get; set; }

        public string auth_question_display_condition { get; set; }

        public string control_type { get; set; }

        public int? section_id { get; set; }

        public bool is_bold { get; set; }

        public string authorization_question_value { get; set; }

        public string authorization_question_text { get; set; }

        public int? fieldval_order { get; set; }

        public string description { get; set; }

        public string mapping_object { get; set; }

        public string mapping_field { get; set; }

        /// <summary>
        /// Plain auto-property here, false until something sets it.
        /// </summary>
        public bool isVisible { get; set; }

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
        /// Reads section_id.Value, so it throws InvalidOperationException when section_id is null;
        /// section_id must be set before this is read through IQuestions.
        /// </summary>
        int IQuestions.xml_section_id
        {
            get { return section_id.Value; }
        }

        /// <summary>
        /// Always empty for this type; no field stands behind it.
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
        /// The row id as text, e.g. id 42 gives "42".
        /// </summary>
        string IQuestions.xml_question_name
        {
            get { return id.ToString(); }
        }

        string IQuestions.xml_question_value
        {
            get
            {
                return authorization_question_value;
            }

            set
            {
                authorization_question_value = value;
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
