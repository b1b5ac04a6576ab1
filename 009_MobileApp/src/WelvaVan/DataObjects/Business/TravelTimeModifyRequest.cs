/*
 * Request to set one day's travel time for an employee. The day is given as Year, Month and Day,
 * with an optional context employee and an optional department.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class TravelTimeModifyRequest : RequestBase
    {
        public TravelTimeModifyRequest()
        {
        }

        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeId { get; set; }
        [DataMember]
        public int? ContextEmployeeId { get; set; }
        [DataMember]
        public int Year { get; set; }
        [DataMember]
        public int Month { get; set; }
        [DataMember]
        public int Day { get; set; }

        [DataMember]
        public int? SelectedDepartmentId { get; set; }

        /// <summary>
        /// TravelTimeInMinutes is an int, so only whole minutes can be sent; 90 means one hour and
        /// a half.
        /// </summary>
        [DataMember]
        public int TravelTimeInMinutes { get; set; }
    }
}
