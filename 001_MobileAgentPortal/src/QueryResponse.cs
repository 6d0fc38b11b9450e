namespace MobileAgentPortal
{
    /// <summary>
    /// A reply to a portal query.
    /// </summary>
    public class QueryResponse : apiResponse
    {
    }
}
