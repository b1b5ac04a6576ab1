/*
 * Request body for deleting an account; its only field is serialized under "email".
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account
{
	[DataContract]
	public class DeleteAccountRequest : RequestBase
	{
		[DataMember(Name = "email")]
		public string Email { get; set; }
	}
}
