/*
 * Request data contract that holds only an apiKey string for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace MobileAgentPortal
{
		[DataContract]
	public class apiRequest
	{
			[DataMember]
			public String apiKey {get;set;}
	}
}
