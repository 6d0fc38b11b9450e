/*
 * Holds COVERAGE_ID, ISSUE_STATE and PRODUCT_ID as strings, with the same names and types as in
 * vw_pcomp.
 */
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class SelectBaseCoverageID

    {
        public string  COVERAGE_ID { get; set; }
        public string ISSUE_STATE { get; set; }
        public string PRODUCT_ID { get; set; }
    }

    
}
