/*
 * Request type whose only member of its own is the policyno string.
 */
using System.Net.NetworkInformation;
using System.Runtime.Serialization;



namespace MobileAgentPortal
{
    [DataContract]
    public class ViewPDFRequest : apiRequest
    {
        [DataMember]
        public string policyno { get; set; }

    }

}
