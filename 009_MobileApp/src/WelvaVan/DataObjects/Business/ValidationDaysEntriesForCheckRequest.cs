/*
 * Request naming the user, an optional employee id and an optional context employee id. Unlike the
 * single-day validation requests, it carries no date.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationDaysEntriesForCheckRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeId { get; set; }
        [DataMember]
        public int? ContextEmployeeId { get; set; }
    }
}
