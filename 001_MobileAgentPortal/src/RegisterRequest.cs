/*
 * Request body whose nine DataMember properties (names, AgentNumber, L4SSN, DOB, UserName, PW, zip
 * and CompanyCode) are all sent by DataContract serialization.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;



namespace MobileAgentPortal
{
    [DataContract]
    public class RegisterRequest : apiRequest
    {

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string AgentNumber { get; set; }

        [DataMember]
        public string L4SSN { get; set; }

        /// <summary>
        /// Not nullable: if left unset it is DateTime.MinValue, not null.
        /// </summary>
        [DataMember]
        public DateTime DOB { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string PW { get; set; }

        [DataMember]
        public string zip { get; set; }

        [DataMember]
        public string CompanyCode { get; set; }

    }

}
