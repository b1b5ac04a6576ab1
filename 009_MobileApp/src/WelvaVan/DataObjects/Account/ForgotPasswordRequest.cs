/*
 * Request body for a forgotten-password call; it carries only the email, serialized as "email".
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account
{
	[DataContract]
	public class ForgotPasswordRequest : RequestBase
	{
		[DataMember(Name = "email")]
		public string Email { get; set; }
	}
}
