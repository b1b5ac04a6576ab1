/*
 * Asks to copy work time from one date to another for an employee, with optional employee context
 * and department.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeCopyDayRequest : RequestBase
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
        public DateTime CopyFromDate { get; set; }

        /// <summary>
        /// Both dates are non-nullable DateTime, so one left unset is DateTime.MinValue, and
        /// whatever time of day they hold is sent as well.
        /// </summary>
        [DataMember]
        public DateTime CopyToDate { get; set; }
    }
}
