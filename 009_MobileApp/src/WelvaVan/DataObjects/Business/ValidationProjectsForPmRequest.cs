/*
 * Request for validation projects, naming the project manager by user name or nullable id.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationProjectsForPmRequest : RequestBase
    {
        [DataMember]
        public string ProjectManagerUser { get; set; }

        [DataMember]
        public int? ProjectManagerUserId { get; set; }
    }
}
