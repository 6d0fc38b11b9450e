/*
 * Request type whose only member of its own is productCode, sent by DataContract serialization.
 */
using System.Net.NetworkInformation;
using System.Runtime.Serialization;



namespace MobileAgentPortal
{
    [DataContract]
    public class GetPolicyNumberRequest : apiRequest
    {
        [DataMember]
        public string productCode { get; set; }

    }

}
