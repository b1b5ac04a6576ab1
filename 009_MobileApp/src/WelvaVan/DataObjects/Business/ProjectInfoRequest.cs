/*
 * Asks for the details of one project. Unlike the create request, ProjectId here is a required
 * int.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ProjectInfoRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeId { get; set; }
        [DataMember]
        public int ProjectId { get; set; }
    }
}
