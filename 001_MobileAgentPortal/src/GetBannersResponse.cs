/*
 * Data contract for one banner: an image type, the image bytes, a link and an agent prefix, plus
 * the inherited status fields.
 */
using System;
using System.Runtime.Serialization;

namespace MobileAgentPortal
{
		[DataContract]
		public class GetBannersResponse : apiResponse
		{
				[DataMember]
				public String image_type{ get; set; }
				/// <summary>
				/// Data contract serialization writes this byte array as base64 text.
				/// </summary>
				[DataMember]
				public byte[] file_image{ get; set; }
				[DataMember]
				public String image_link{ get; set; }
				[DataMember]
				public String agent_prefix{ get; set; }
		}
}
