/*
 * Reply to a project create or modify request. It returns a nullable ProjectId, the form editor
 * content and a success message text.
 */
using WelvaVan.DataObjects.Business.Containers;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ProjectCreateOrModifyResponse : ResponseBase
    {
        public ProjectCreateOrModifyResponse()
        {
        }

        [DataMember]
        public int? ProjectId { get; set; }
        [DataMember]
        public FormEditorContainer FormEditor { get; set; }
        [DataMember]
        public string SuccessMessage { get; set; }
    }
}
