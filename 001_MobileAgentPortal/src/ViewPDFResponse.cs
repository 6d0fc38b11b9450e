/*
 * Data contract returning a single path string with the inherited success and error fields.
 */
using System;
using System.Runtime.Serialization;

namespace MobileAgentPortal
{
	[DataContract]
	public class ViewPDFResponse : apiResponse
	{
		[DataMember]
		public String path { get; set; }
	}
}
