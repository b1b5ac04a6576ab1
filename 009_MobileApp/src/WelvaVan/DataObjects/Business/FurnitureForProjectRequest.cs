/*
 * Asks for one project's furniture data. ProjectId is a required int, while the employee is given
 * by a user string and an optional id.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class FurnitureForProjectRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeUserId { get; set; }
        [DataMember]
        public int ProjectId { get; set; }
    }
}
