/*
 * Describes one step of a multi-screen flow: which page to show, its position in the flow, and the
 * product, state and category it applies to. Copy builds a fresh, not-yet-completed instance
 * carrying the screen's identity fields, and callers then fill in the per-product and per-state
 * details.
 */
using System;

namespace MobileAgentPortal
{
    [Serializable]
    public class Screen_Navigation
    {
        public int screenOrder { get; set; }
        /// <summary>
        /// Backing field for html_file, which maps null to an empty string, so readers of html_file
        /// never get null.
        /// </summary>
        private string html;

        public int id { get; set; }
        public string description { get; set; }
        public bool? repeat_for_products { get; set; }
        public string html_file
        {
            get
            {
                if (html == null)
                    return "";
                else
                    return html;
            }
            set { html = value; }
        }
        public string prod_code { get; set; }
        public string marketing_name { get; set; }
        public string Screen_Selected_Product { get; set; }

        public string state { get; set; }
        public string Status { get; set; }
        public string ScreenName_Order { get; set; }

        public bool screenCompleted { get; set; }

        /// <summary>
        /// Copies only id, description, repeat_for_products, html_file, category_id and
        /// marketing_name from obj and sets screenCompleted to false. Order, product, state and
        /// status fields keep their defaults, and the instance it is called on is not read.
        /// </summary>
        public Screen_Navigation Copy(Screen_Navigation obj)
        {
            Screen_Navigation sn = new Screen_Navigation
                                       {
                                           id = obj.id,
                                           description = obj.description,
                                           repeat_for_products = obj.repeat_for_products,
                                           html_file = obj.html_file,
                                           category_id = obj.category_id,
                                           screenCompleted = false,
                                           marketing_name = obj.marketing_name
                                       };

            return sn;
        }

        public int category_order { get; set; }
        public int category_id { get; set; }
        public long product_id { get; set; }
    }
}
