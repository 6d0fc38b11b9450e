/*
 * Links an agent code to one preferred state ID per record.
 */
namespace MobileAgentPortal
{
    public class agent_preferences_states
    {
        public long id { get; set; }
        public string AgentCode { get; set; }
        public int StateID { get; set; }
    }
}
