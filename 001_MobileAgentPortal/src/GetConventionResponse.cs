/*
 * Data contract returning an agent number and two decimal figures with the inherited status
 * fields. KnownType registers a string-to-object dictionary with the serializer for this contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MobileAgentPortal
{
		[DataContract]
		[KnownType(typeof(IDictionary<String,Object>))]
		public class GetConventionResponse : apiResponse
		{
				[DataMember]
				public String agent_number {get;set;}
				[DataMember]
				public decimal inf_prem {get;set;}
				[DataMember]
				public decimal qual_pct {get;set;}
		}
}
