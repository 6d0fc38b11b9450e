/*
 * Request type carrying an AgentCode and two filter lists; StateFilter holds int values and
 * CategoryFilter holds long values.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace MobileAgentPortal
{
    [DataContract]
    public class ProductConfigAgentRequest : apiRequest
    {
        [DataMember]
        public string AgentCode { get; set; }

        /// <summary>
        /// Nothing here initializes the lists, so each is null until it is assigned.
        /// </summary>
        [DataMember]
        public List<int> StateFilter {get; set; }

        [DataMember]
        public List<long> CategoryFilter { get; set; }

    }
    
}
