/*
 * Request type carrying PolicyObjectString and AgentID; AgentID is an int, so it is 0 when unset.
 */
using System.Runtime.Serialization;

namespace MobileAgentPortal
{
    [DataContract]
    public class SubmitRequest : apiRequest
    {
        [DataMember]
        public string PolicyObjectString { get; set; }

        [DataMember]
        public int AgentID { get; set; }

    }
    
}
