/*
 * Builds outgoing menu link URLs by appending the agent code, passed through
 * Crypto.AgentCodeEncrypt, to a base URL. The forms and gap-tool builders also fill a DT=
 * placeholder with an encrypted UTC timestamp, and the gap tool then adds a url parameter.
 * openDynamicLink, openStandings and openBRIVOLIOConvention return their input unchanged. The
 * private overloads open fixed addresses on the device through Device.OpenUri.
 */
using System;
using Xamarin.Auth;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public static class MenuPageHelper
    {

        private static void openForms(INavigation nav, String agentCode)
        {
            string url = "https://forms.example/home/login/?DT=&AgentCode=";

            Device.OpenUri(new Uri(addAgentCodetoUrl(url, agentCode)));
        }

        public static string openForms(string url, String agentCode)
        {
            
            url = addAgentCodetoUrl(url, agentCode);

            // The timestamp is encrypted with the same routine as the agent code, so it is
            // minute-precise UTC text before encryption.
            String encryptedDT = Crypto.AgentCodeEncrypt(DateTime.UtcNow.ToString("yyyyMMddHHmm"));

            // Every DT= occurrence gets the encrypted timestamp; a URL without DT= comes back with
            // no timestamp.
            url = url.Replace("DT=", ("DT="+ encryptedDT));

            return url;
        }

        public static string openGapTool(string url, String agentCode, string gtURL)
        {

            url = addAgentCodetoUrl(url, agentCode);

            string encryptedDT = Crypto.AgentCodeEncrypt(DateTime.UtcNow.ToString("yyyyMMddHHmm"));

            url = url.Replace("DT=", ("DT=" + encryptedDT));

            // gtURL is appended verbatim as the last query parameter, after the agent code.
            url = url + "&url=" + gtURL;

            return url;
        }



        private static void openDynamicLink(INavigation nav)
        {
            string url = "https://forms.example/Uploads/LAForms/Adv%20PLUS%20Brochure%2015B337%20Rv%207_17.pdf";
            Device.OpenUri(new Uri(url));
        }

        public static string openDynamicLink(string url)
        {
            return url;
        }

        public static string openStandings(string url)
        {
            return url;
        }

        public static string openBRIVOLIOConvention(string url)
        {
            return url;
        }

        private static void openCommissions(INavigation nav, String agentCode)
        {
            string url = "https://comms.example/CommissionsAgentPortal/WebForm1.aspx?m=y&AgentCode=";
            Device.OpenUri(new Uri(addAgentCodetoUrl(url, agentCode)));
        }

        public static string openCommissions(string url, String agentCode)
        {
            url = addAgentCodetoUrl(url, agentCode);

            return url;
        }

        private static void openOldPortal(INavigation nav, String agentCode)
        {
            string url = "https://agentportal.example/redirect.aspx?m=y&AgentCode=";
            Device.OpenUri(new Uri(addAgentCodetoUrl(url, agentCode)));
        }

        public static string openOldPortal(string url, String agentCode)
        {
            url = addAgentCodetoUrl(url, agentCode);

            return url;
        }

        /// <summary>
        /// The encrypted code goes straight onto the end of the URL, so the base must already end
        /// where the value belongs, as the private overloads' literals end in AgentCode=.
        /// </summary>
        private static string addAgentCodetoUrl(String url, String agentCode)
        {
            var dynamicUrl = Crypto.AgentCodeEncrypt(agentCode);
            return url + dynamicUrl;
        }
    }
}
