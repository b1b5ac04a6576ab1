/*
 * Asks for the server time. It names the clock by TimeClockUser and the employee by a user string
 * and an optional id.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    public class TimeClockServerTimeRequest : RequestBase
    {
        [DataMember]
        public string TimeClockUser { get; set; }
        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeId { get; set; }
    }
}
