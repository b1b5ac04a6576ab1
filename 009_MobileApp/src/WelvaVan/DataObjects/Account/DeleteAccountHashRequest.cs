/*
 * Request data pairing an email with a hash, serialized as the "email" and "hash" members.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account;

[DataContract]
public class DeleteAccountHashRequest
{
    [DataMember(Name = "email")]
    public string Email { get; set; }

    [DataMember(Name = "hash")]
    public string Hash { get; set; }
}
