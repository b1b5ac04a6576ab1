/*
 * Login request body, serialized with the email and password under the lowercase keys "email" and
 * "password".
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account
{
	[DataContract]
	public class LoginRequest : RequestBase
	{
		[DataMember(Name = "email")]
		public string Email { get; set; }

		[DataMember(Name = "password")]
		public string Password { get; set; }
	}
}
