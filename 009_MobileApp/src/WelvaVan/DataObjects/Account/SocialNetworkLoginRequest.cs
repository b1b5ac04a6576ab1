/*
 * Request body for logging in through an external provider. It carries the provider, the token the
 * provider issued and the profile fields the provider returned, each written under a lowercase
 * data-contract key.
 */
using System.Runtime.Serialization;
using WelvaVan.DataObjects.Enums;

namespace WelvaVan.DataObjects.Account
{
	/// <summary>
	/// Login through an external provider: its token, and the profile the provider gave.
	/// </summary>
	[DataContract]
	public class SocialNetworkLoginRequest : RequestBase
	{
		[DataMember(Name = "email")]
		public string Email { get; set; }

		/// <summary>
		/// Tells the server which provider issued ExternalLoginToken.
		/// </summary>
		[DataMember(Name = "externalloginprovider")]
		public ExternalLoginProvider ExternalLoginProvider { get; set; }

		[DataMember(Name = "externallogintoken")]
		public string ExternalLoginToken { get; set; }

		[DataMember(Name = "firstname")]
		public string FirstName { get; set; }

		[DataMember(Name = "lastname")]
		public string LastName { get; set; }

		/// <summary>
		/// Nullable, so a profile without a gender leaves it null rather than sending 0.
		/// </summary>
		[DataMember(Name = "gender")]
		public int? Gender { get; set; }

		/// <summary>
		/// Sent as a string, not a DateTime, so its format is whatever the caller puts in.
		/// </summary>
		[DataMember(Name = "birthday")]
		public string Birthday { get; set; }

		[DataMember(Name = "address")]
		public string Address { get; set; }

		[DataMember(Name = "postalcode")]
		public string PostalCode { get; set; }

		[DataMember(Name = "city")]
		public string City { get; set; }

		[DataMember(Name = "phonenumber")]
		public string PhoneNumber { get; set; }

		[DataMember(Name = "department")]
		public string Department { get; set; }

		[DataMember(Name = "country")]
		public string Country { get; set; }

		[DataMember(Name = "pseudo")]
		public string Pseudo { get; set; }
	}
}
