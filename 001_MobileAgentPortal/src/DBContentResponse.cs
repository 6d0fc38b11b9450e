/*
 * Response type whose only member of its own is the raw byte array in file.
 */
using System.Net.NetworkInformation;
using System.Runtime.Serialization;



namespace MobileAgentPortal
{
    [DataContract]
    public class DBContentResponse: apiResponse
    {
        /// <summary>
        /// Empty constructor; file stays null until it is assigned.
        /// </summary>
        public DBContentResponse()
        {

        }

        [DataMember]
        public byte[] file { get; set; }

    }
}
