/*
 * Request body carrying AgentNumber, L4SSN, DOB, UserName and PW; each is a DataMember, so
 * DataContract serialization sends it.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;



namespace MobileAgentPortal
{
    [DataContract]
    public class ChangePWRequest : apiRequest
    {
        [DataMember]
        public string AgentNumber { get; set; }

        [DataMember]
        public string L4SSN { get; set; }

        /// <summary>
        /// Not nullable: an unset DOB is DateTime.MinValue, not null.
        /// </summary>
        [DataMember]
        public DateTime DOB { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string PW { get; set; }

    }

}
