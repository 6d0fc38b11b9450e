/*
 * Request body carrying UserName, Password and IsHomeOffice; each is a DataMember, so DataContract
 * serialization sends it with the apiRequest base.
 */
using System.Net.NetworkInformation;
using System.Runtime.Serialization;



namespace MobileAgentPortal
{
    [DataContract]
    public class AuthRequest : apiRequest
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }
        /// <summary>
        /// A bool, so it is false unless set.
        /// </summary>
        [DataMember]
        public  bool IsHomeOffice { get; set; }

    }

}
