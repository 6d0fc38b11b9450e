/*
 * Base data contract that the response types extend, with a success flag and exception message and
 * stack trace strings.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;

namespace MobileAgentPortal
{
	[Serializable]
	[DataContract]
	public class apiResponse
	{ 
		[DataMember]
		public Boolean Success { get; set; }
		[DataMember]
		public String ExceptionMessage { get; set; }
		[DataMember]
		public String StackTrace { get; set; }
		/// <summary>
		/// Name has no DataMember attribute, so data contract serialization leaves it out.
		/// </summary>
		public String Name { get; set; }
	}
}
