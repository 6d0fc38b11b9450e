/*
 * View of a question mapped from XML: ids, names, section and mapping fields are get-only, while
 * value, response and visibility can be set.
 */
using System;

namespace MobileAgentPortal
{
    public interface IQuestions
    {
        string xml_mapping_object { get; }
        string xml_mapping_field { get; }
        int xml_section_id { get; }
        string xml_mapping_name_type { get; }
        long xml_question_ID { get; }
        string xml_question_name { get; }
        string xml_question_value { get; set; }
        Boolean isVisible { get; set; }
        string xml_response { get; set; }
        string xml_control_type { get; }
    }

}
