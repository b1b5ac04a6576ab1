/*
 * Holds one role's id and display text, serialized as "id" and "text" rather than under the
 * property names.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Account;

[DataContract]
public class RoleContainer
{
    #region Properties

    [DataMember(Name = "id")]
    public string RoleId { get; set; }

    [DataMember(Name = "text")]
    public string RoleText { get; set; }

    #endregion
}
