/*
 * Request body for the profile call, serialized with the email and token under the lowercase keys
 * "email" and "token".
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account
{
	[DataContract]
	public class GetProfileRequest : RequestBase
	{
		[DataMember(Name = "email")]
		public string Email { get; set; }

		[DataMember(Name = "token")]
		public string Token { get; set; }
	}
}
