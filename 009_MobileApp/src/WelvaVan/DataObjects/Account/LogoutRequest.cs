/*
 * Request body for logging out; it names the user only by the email, serialized as "email".
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account
{
	[DataContract]
	public class LogoutRequest : RequestBase
	{
		[DataMember(Name = "email")]
		public string Email { get; set; }
	}
}
