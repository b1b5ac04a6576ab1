/*
 * Asks whether a day is today for the named employee. The day is sent as three integers, Year,
 * Month and Day, rather than as a DateTime.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    public class IsDateTodayRequest : RequestBase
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
    }
}
