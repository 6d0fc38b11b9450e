/*
 * Parses the policy.xml text from Config into an XDocument and then returns an empty string.
 */
using System.Xml.Linq;
using System.Xml.Serialization;

namespace MobileAgentPortal
{
    public class PolicyXML
    {
        public string GetPolicyXML(string file)
        {
            XDocument xml = XDocument.Parse(new Config().GetXML("policy.xml"));
            return "";
        }
    }
}
