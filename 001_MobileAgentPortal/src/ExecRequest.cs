/*
 * Request type whose only member of its own is the query string.
 */
using System.Runtime.Serialization;

namespace MobileAgentPortal
{
    [DataContract]
    public class ExecRequest : apiRequest
    {
       [DataMember]
        public string query { get; set; }

    }
    
}
