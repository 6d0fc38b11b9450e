/*
 * Plain data holder for one product row, with its category, codes, state, layout and age limits.
 */
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class ProductsByAgentState
    {
        public int catid { get; set; }
        public string category_name { get; set; }
        public int prodid { get; set; }
        public string product_code { get; set; }
        public string marketing_name { get; set; }
        public string company_code { get; set; }
        public string state_cd { get; set; }
        /// <summary>
        /// min_age is decimal? while max_age is int?, so comparing them needs a conversion, and
        /// either one may be null.
        /// </summary>
        public decimal? min_age { get; set; }
        public int? max_age { get; set; }
        public int? category_order { get; set; }
        public string quote_layout { get; set; }
        public string lob { get; set; }
    }
}
