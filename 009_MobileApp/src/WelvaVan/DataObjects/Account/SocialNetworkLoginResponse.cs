/*
 * Reply to a social login, read from the "token", "roles" and "phone" keys on top of
 * ResponseBase's fields.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account
{
	[DataContract]
	public class SocialNetworkLoginResponse : ResponseBase
	{
		[DataMember(Name = "token")]
		public string Token { get; set; }

		[DataMember(Name = "roles")]
		public string[] Roles { get; set; }

		[DataMember(Name = "phone")]
		public string Phone { get; set; }
	}
}
