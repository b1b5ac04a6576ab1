/*
 * Profile data returned by the server, mapped from lowercase wire keys such as "firstname" and
 * "streetnumber" onto properties by DataMember names, along with flags for password and account
 * deletion.
 */
using System.Runtime.Serialization;
using System;

namespace WelvaVan.DataObjects.Account
{
	[DataContract]
	public class GetProfileResponse : ResponseBase
	{
		[DataMember(Name = "gender")]
		public short Gender { get; set; }
		
		[DataMember(Name = "firstname")]
		public string FirstName { get; set; }
		
		[DataMember(Name = "lastname")]
		public string LastName { get; set; }
		
		/// <summary>
		/// Nullable, so a profile with no birth date leaves this null rather than
		/// DateTime.MinValue.
		/// </summary>
		[DataMember(Name = "birthdate")]
		public DateTime? Birthdate { get; set; }
		
		[DataMember(Name = "address")]
		public string Address { get; set; }
		
		[DataMember(Name = "streetnumber")]
		public string StreetNumber { get; set; }
		
		[DataMember(Name = "postalcode")]
		public string PostalCode { get; set; }
		
		[DataMember(Name = "phone")]
		public string Phone { get; set; }
		
		[DataMember(Name = "city")]
		public string City { get; set; }
		
		[DataMember(Name = "email")]
		public string Email { get; set; }
		
		[DataMember(Name = "haspassword")]
		public bool HasPassword { get; set; }

		[DataMember(Name = "addressinformation")]
		public string AddressInformation { get; set; }

		[DataMember(Name = "preferences")]
		public string Preferences { get; set; }
		
		/// <summary>
		/// Nullable, so a missing flag stays null and can be told apart from an explicit false.
		/// </summary>
		[DataMember(Name = "candelete")]
		public bool? CanDelete { get; set; }

		[DataMember(Name = "deleteconfirm")]
		public string DeleteConfirm { get; set; }
	}
}
