/*
 * Adds no members of its own, so it serializes only what apiRequest declares.
 */
using System.Net.NetworkInformation;
using System.Runtime.Serialization;



namespace MobileAgentPortal
{
    [DataContract]
    public class BasicRequest : apiRequest
    {

    }

}
