/*
 * Links an agent code to one preferred category ID per record.
 */
namespace MobileAgentPortal
{
    public class agent_preferences_categories
    {
        public long id { get; set; }
        public string AgentCode { get; set; }
        public int CategoryID { get; set; }
    }
}
