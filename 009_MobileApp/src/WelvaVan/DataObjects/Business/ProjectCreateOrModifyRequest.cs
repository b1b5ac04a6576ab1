/*
 * Request to create or change a project, with the form content in FormEditor. ProjectId is
 * nullable, so the same type can carry a request that names no project yet.
 */
using WelvaVan.DataObjects.Business.Containers;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ProjectCreateOrModifyRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeId { get; set; }
        [DataMember]
        public int? ProjectId { get; set; }
        [DataMember]
        public FormEditorContainer FormEditor { get; set; }
    }
}
