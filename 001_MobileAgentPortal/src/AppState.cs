namespace MobileAgentPortal
{
    /// <summary>
    /// State shared across the app for the agent signed in.
    /// </summary>
    public static class AppState
    {
        public static agent_preferences_settings AgentCodes { get; set; }
    }
}
