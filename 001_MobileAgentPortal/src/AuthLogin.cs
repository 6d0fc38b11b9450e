namespace MobileAgentPortal
{
    /// <summary>
    /// Signs the agent in against the portal.
    /// </summary>
    public static class AuthLogin
    {
        public static AuthResponse Authenticate(string agent, string pw)
        {
            return DRABEVOApp.RestService.processLoginAsync(agent, pw).Result;
        }
    }
}
