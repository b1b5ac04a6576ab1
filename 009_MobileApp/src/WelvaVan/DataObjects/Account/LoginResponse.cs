using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account
{
	/// <summary>
	/// Session of a logged-in account: its token, roles, phone and preferences (JSON text).
	/// </summary>
	[DataContract]
	public class LoginResponse : ResponseBase
	{
		[DataMember(Name = "token")]
		public string Token { get; set; }

		[DataMember(Name = "roles")]
		public string[] Roles { get; set; }

		[DataMember(Name = "phone")]
		public string Phone { get; set; }

		[DataMember(Name = "preferences")]
		public string Preferences { get; set; }
	}
}
