/*
 * Holds one screen question row and hands it to the question-handling code through IQuestions,
 * mostly through explicit members that pass its fields through without null guards. section_id is
 * a plain int here, so xml_section_id cannot throw, and id widens to long for xml_question_ID.
 * xml_mapping_field exists twice: the explicit member serves IQuestions callers and the public one
 * serves callers holding a PageQuestions. Both return mapping_field.
 */
using SQLite;
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class PageQuestions : IQuestions
    {
        private bool is_visible;
        private string xmlResponse;

        public int? question_order { get; set; }
        public int? category_id { get; set; } 
        public string question_condition_display { get; set; } 
        public string question_condition_required { get; set; } 
        public bool question_is_required { get; set; } 
        public int id { get; set; }
        public string question_name { get; set; }
        public string type { get; set; }  
        public string control_type { get; set; }
        public bool? encrypted { get; set; }
        /// <summary>
        /// Not nullable, so an instance that is never given a section holds 0.
        /// </summary>
        public int section_id { get; set; }
        public int? order { get; set; }
        public string display_name { get; set; }
        public string mapping_object { get; set; }
        public string mapping_field { get; set; }
        public int screen_id { get; set; }
        public string description { get; set; }
        public string question_value { get; set; }
        public string question_text { get; set; }
        public int? cat_ss_categoryId { get; set; }
        public string screen_section_condition_display { get; set; }
        public string mapping_name_type { get; set; }
        public int? screen_section_order { get; set; }

        
       

        //IQuestions Members
        string IQuestions.xml_mapping_object
        {
            get { return mapping_object; }
        }

        int IQuestions.xml_section_id
        {
            get { return section_id; }
        }

        string IQuestions.xml_mapping_name_type
        {
            // Passes mapping_name_type through as it is, so IQuestions callers can get null here.
            get { return mapping_name_type; }
        }

        long IQuestions.xml_question_ID
        {
            get { return id; }
        }

        string IQuestions.xml_question_name
        {
            // Returns question_name as it is, which may be null; unlike the other question types,
            // it does not use the id.
            get { return question_name; }
        }

        /// <summary>
        /// Auto-property with its own storage; it does not read or write question_value.
        /// </summary>
        string IQuestions.xml_question_value { get; set; }

        string IQuestions.xml_mapping_field
        {
            get
            {
                return mapping_field;
            }
        }

        public bool isVisible
        {
            get
            {
                return is_visible;
            }

            set
            {
                is_visible = value;
            }
        }

        public string xml_response
        {
            get
            {
                // A null response reads back as an empty string.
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

        public string xml_mapping_field
        {
            get
            {
                return mapping_field;
            }
        }
    }
}
