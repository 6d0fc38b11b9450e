/*
 * Platform hooks for web pages: callbacks, main-thread calls, launching files and adding scripts.
 */
namespace MobileAgentPortal
{
    public interface IPageCallback
    {
        object SetPageCallback(string _html, object pageObject, string page);
        void InvokeOnMainThread(object page);
        void LaunchFile(string s);
        void addJSScript(object webView, string value);
    }
}
