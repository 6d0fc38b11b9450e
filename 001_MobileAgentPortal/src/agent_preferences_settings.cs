namespace MobileAgentPortal
{
    /// <summary>
    /// The agent code the app is signed in with.
    /// </summary>
    public class agent_preferences_settings
    {
        public string agent_code { get; set; }
    }
}
