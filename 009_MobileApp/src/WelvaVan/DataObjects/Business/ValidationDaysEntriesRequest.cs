/*
 * Request for validation day entries, naming the validator by user name or nullable id and
 * narrowing the result by nullable employee and project ids.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationDaysEntriesRequest : RequestBase
    {
        [DataMember]
        public string ValidatorUser { get; set; }

        [DataMember]
        public int? ValidatorUserId { get; set; }

        [DataMember]
        public int? EmployeeId { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }
    }
}
