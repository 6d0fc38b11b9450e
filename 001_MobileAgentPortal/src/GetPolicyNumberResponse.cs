/*
 * Data contract returning one policy number string with the inherited success and error fields.
 */
using System;
using System.Runtime.Serialization;

namespace MobileAgentPortal
{
		[DataContract]
		public class GetPolicyNumberResponse : apiResponse
		{
				[DataMember]
				public String policyNo {get;set;}
		}
}
