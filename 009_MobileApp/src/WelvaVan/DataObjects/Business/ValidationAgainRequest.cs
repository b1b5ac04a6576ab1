/*
 * Request naming an employee, an optional context employee and one day, with Year, Month and Day
 * sent as separate integers.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationAgainRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeId { get; set; }
        [DataMember]
        public int Year { get; set; }
        [DataMember]
        public int Month { get; set; }
        [DataMember]
        public int Day { get; set; }
        [DataMember]
        public int? ContextEmployeeId { get; set; }
    }
}
