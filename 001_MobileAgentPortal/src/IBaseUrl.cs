namespace MobileAgentPortal
{
    /// <summary>
    /// The base URL the platform serves the app's local web content from.
    /// </summary>
    public interface IBaseUrl
    {
        string Get();
    }
}
