/*
 * Data contract for a login result. It carries the inherited success and error fields plus agent
 * identity, session and authorization values, names, category and state lists, and update and
 * release dates.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.Serialization;

namespace MobileAgentPortal
{
		[Serializable]
		[DataContract]
    public class AuthResponse : apiResponse
    {
			[DataMember]
			public String phone {get;set;}
			[DataMember]
			public String AgentCode {get;set;}
			[DataMember]
			public int AgentID {get;set;}
			[DataMember]
			public String SessionKey {get;set;}
			public static explicit operator AuthResponse(HttpResponseMessage v)
			{
				return new AuthResponse();
			}

			[DataMember]
			public String AuthCode {get;set;}
			[DataMember]
			public long KeyIdentifier {get;set;}
			[DataMember]
			public String DisplayName {get;set;}
			[DataMember]
			public List<categories> AgentCategories {get;set;}
			[DataMember]
			public List<states> AgentStates {get;set;}
			/// <summary>
			/// These are value types, so when a deserialized message lacks them they stay at
			/// DateTime.MinValue rather than null.
			/// </summary>
			[DataMember]
			public DateTime LastUpdateDate {get;set;}
			[DataMember]
			public DateTime LastReleaseDate {get;set;}
			[DataMember]
			public String FirstName {get;set;}
			[DataMember]
			public String LastName {get;set;}
    }
}
