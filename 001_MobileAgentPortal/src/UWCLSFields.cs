/*
 * Plain data holder for one field definition: display name, control type, default value and text,
 * optional order and numeric bounds, product_code and validation_type.
 */
using SQLite;
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class UWCLSFields
    {
        public int id { get; set; }
        public string display_name { get; set; }
        public string control_type { get; set; }
        public string uw_def_value { get; set; }
        public string uw_def_text { get; set; }
        public int? fieldval_order { get; set; }
        /// <summary>
        /// Nullable, so each bound and the increment can be absent on its own.
        /// </summary>
        public int? min_value { get; set; }
        public int? max_value { get; set; }
        public int? increment { get; set; }
        public string product_code { get; set; }
        public string validation_type { get; set; }

    }
}
