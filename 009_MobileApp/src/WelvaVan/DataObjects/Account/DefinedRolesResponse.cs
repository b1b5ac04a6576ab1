/*
 * Response data listing roles under the "roles" key, each a RoleContainer, with the members it
 * inherits from ResponseBase.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace WelvaVan.DataObjects.Account;

[DataContract]
public class DefinedRolesResponse : ResponseBase
{
    #region Constructors

    public DefinedRolesResponse()
    {
        // A new instance starts with an empty list rather than null.
        this.Roles = [];
    }

    #endregion

    #region Properties

    [DataMember(Name = "roles")]
    public IList<RoleContainer> Roles { get; set; }

    #endregion
}
