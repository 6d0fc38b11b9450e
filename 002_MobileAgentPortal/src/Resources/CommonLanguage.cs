/*
 * English texts for the submit and offline alerts; they are static fields rather than constants,
 * so code can assign other wording at run time.
 */
namespace MobileAgentPortal.Resources
{
    /// <summary>
    /// Texts shared by the pages' alerts.
    /// </summary>
    public static class CommonLanguage
    {
        public static string SubmitErrorLabel = "Submit Error";
        public static string OfflineAlertMessage = "You appear to be offline right now. However your application was saved. Please reconnect to the internet to submit. Thank you for your business!";
        public static string OfflineLabel = "Offline";
        public static string OkAlertLabel = "OK";
    }
}
