/*
 * Request data with an email, a password and a hash, each serialized under the lower-case names
 * "email", "password" and "hash".
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account;

[DataContract]
public class VerifyLoginHashRequest
{
    #region Properties

    [DataMember(Name = "email")]
    public string Email { get; set; }

    [DataMember(Name = "password")]
    public string Password { get; set; }

    [DataMember(Name = "hash")]
    public string Hash { get; set; }

    #endregion
}
