/*
 * Request for validation employees, naming the validator by user name or nullable id, with an
 * optional project id.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationEmployeesRequest : RequestBase
    {
        [DataMember]
        public string ValidatorUser { get; set; }

        [DataMember]
        public int? ValidatorUserId { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }
    }
}
