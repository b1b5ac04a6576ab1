/*
 * Server answer for a user lookup: the user's role names, an integer device state, and whether the
 * user was found at all.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account
{
	public class RolesForUserResponse : ResponseBase
	{
		[DataMember(Name = "roles")]
		public string[] Roles { get; set; }

		[DataMember(Name = "userdevicestate")]
		public int UserDeviceState { get; set; }

	    [DataMember(Name = "userfound")]
	    public bool UserFound { get; set; }
	}
}
