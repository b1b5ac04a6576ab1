using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account
{
	[DataContract]
	public class SavePreferencesRequest : RequestBase
	{
		[DataMember(Name = "token")]
		public string Token { get; set; }

		/// <summary>
		/// The account preferences as JSON text
		/// </summary>
		[DataMember(Name = "preferences")]
		public string Preferences { get; set; }
	}
}
