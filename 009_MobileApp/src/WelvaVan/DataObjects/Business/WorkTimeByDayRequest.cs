/*
 * Asks for one day of work time for an employee, with optional employee context, department and
 * validation context. The date travels as separate year, month and day integers.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeByDayRequest : RequestBase
    {
        /// <summary>
        /// User & authentication mode
        /// </summary>
        [DataMember]
        public string EmployeeUser { get; set; }

        /// <summary>
        /// Context necessary
        /// </summary>
        [DataMember]
        public int? EmployeeId { get; set; }

        [DataMember]
        public int? ContextEmployeeId { get; set; }

        /// <summary>
        /// department reference
        /// </summary>
        [DataMember]
        public int? SelectedDepartmentId { get; set; }

        /// <summary>
        /// Date
        /// </summary>
        [DataMember]
        public int Year { get; set; }

        /// <summary>
        /// Year, Month and Day are plain ints, so any left unset arrive as 0. No range or calendar
        /// check is made here.
        /// </summary>
        [DataMember]
        public int Month { get; set; }

        [DataMember]
        public int Day { get; set; }

        /// <summary>
        /// Validation context
        /// </summary>
        [DataMember]
        public int? ValidationEmployeeId { get; set; }

        [DataMember]
        public bool? ValidationForSup { get; set; }

        [DataMember]
        public bool? ValidationForPm { get; set; }

        [DataMember]
        public int? ValidationProjectId { get; set; }

        /// <summary>
        /// FromOtherCall and CallStartTime have no [DataMember], so they are not serialized and
        /// exist only on the local object.
        /// </summary>
        public bool FromOtherCall { get; set; }

        public DateTime? CallStartTime { get; set; }
    }
}
