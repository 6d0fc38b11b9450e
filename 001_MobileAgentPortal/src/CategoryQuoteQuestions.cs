/*
 * Plain data holder for one quote question: its display name, text, value, control type and
 * validation_type, plus optional numeric bounds and step.
 */
using SQLite;

using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class CategoryQuoteQuestions
    {
        public int id { get; set; }
        public string display_name { get; set; }
        public string control_type { get; set; }
        public string question_name { get; set; }
        public string question_value { get; set; }
        public string question_text { get; set; }
        /// <summary>
        /// Nullable, so min, max and increment can each be absent on their own.
        /// </summary>
        public int? question_min_value { get; set; }
        public int? question_max_value { get; set; }
        public int? question_increment { get; set; }
        public string validation_type { get; set; }
      
    }
}
