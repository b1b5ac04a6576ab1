/*
 * Request for the furniture project list. It identifies the employee by a user string and an
 * optional numeric id.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ProjectsForFurnitureRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeUserId { get; set; }
    }
}
