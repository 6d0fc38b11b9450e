/*
 * Holds one health question row and implements IQuestions with public members, so the interface
 * values can also be reached on the class itself. Its getters guard against nulls: xml_section_id
 * falls back to 0 and xml_mapping_name_type falls back to an empty string. An answer passes
 * through xml_question_value into health_question_value. The SQLite and JSON attributes shape how
 * the row is stored and serialized.
 */
using SQLite;
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class HealthQuestion : IQuestions
    {
        private bool is_visible;
        private string xmlResponse;

        public int? question_order { get; set; }
       
        public int product_Id { get; set; }
        
        public int? orderNumber { get; set; }
        
        /// <summary>
        /// MaxLength sets the column size that the SQLite table mapping declares for this property,
        /// here 1000.
        /// </summary>
        [MaxLength(1000)]
        public string question_text { get; set; }
       
        /// <summary>
        /// JsonIgnore keeps this out of both Json.NET output and input, so after deserializing it
        /// has to be set some other way.
        /// </summary>
        [MaxLength(2)]
        [JsonIgnore]
        public string state_Id { get; set; }
      
        public int health_question_id { get; set; }

        public bool hq_required { get; set; } 

        public string hq_display_condition { get; set; } 

        public string hq_required_condition { get; set; } 
       
        [MaxLength(50)]
        public string control_type { get; set; }
       
        public int? section_id { get; set; }
       
        [MaxLength(10)]
        [JsonIgnore]
        public string font_size { get; set; }

        /// <summary>
        /// Nullable: it is null when no styling value is given, and like the other styling fields
        /// here it is left out of JSON.
        /// </summary>
        [JsonIgnore]
        public bool? is_italic { get; set; }

        [JsonIgnore]
        public bool? is_bold { get; set; }

        [JsonIgnore]
        public bool? is_indent { get; set; }

        
        [MaxLength(50)]
        public string health_question_value { get; set; }
       
        public string health_question_text { get; set; }
      
        public string mapping_name_type { get; set; }
		
		public int id { get; set; }
       
        public string valid_answer { get; set; }
        
        public string valid_condition { get; set; }
       
        public string err_message { get; set; }

        public string mapping_object { get; set; }
      
        public string mapping_field { get; set; }
       
        public string hq_function { get; set; }
        
        public string hq_pdfmapping { get; set; }
       
        public string pshq_pdfmapping { get; set; }
        

        public bool is_replacement { get; set; }

        /// <summary>
        /// Nullable flags, so null stays distinct from false.
        /// </summary>
        public bool? duplicate_spouse { get; set; }

        public bool? duplicate_deps { get; set; }

		
        public string xml_mapping_object
        {
            get { return mapping_object; }
        }
        public string xml_mapping_field
        {
            get { return mapping_field; }
        }
        public int xml_section_id
        {
            get
            {
                // A missing section reads as 0 in place of throwing, e.g. a null section_id gives
                // 0 and a section_id of 5 gives 5.
                if (section_id.HasValue)
                    return section_id.Value;
                return 0;
            }
        }

        public string xml_mapping_name_type
        {
            get
            {
                // A null mapping_name_type reads as an empty string.
                if (mapping_name_type != null)
                    return mapping_name_type;
                return "";
            }
        }

        public long xml_question_ID
        {
            // The row id widened to long; the question's own health_question_id goes out as
            // xml_question_name.
            get { return id; }
        }
        public string xml_question_name
        {
            // health_question_id as text, e.g. 12 gives "12".
            get { return health_question_id.ToString(); }
        }
		
        public string xml_question_value
        {
            get
            {
                // Reads and writes health_question_value, so an answer set here is the same value
                // that is stored in that property.
                return health_question_value;
            }
			
            set
            {
                health_question_value = value;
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
