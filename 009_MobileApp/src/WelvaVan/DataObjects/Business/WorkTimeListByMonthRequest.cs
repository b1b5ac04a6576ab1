/*
 * Asks for the list of one month's work time for an employee, with optional employee context ids.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeListByMonthRequest : RequestBase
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
        /// Date
        /// </summary>
        [DataMember]
        public int Year { get; set; }

        /// <summary>
        /// Year and Month are plain ints, so any left unset are 0; no range check is made here.
        /// </summary>
        [DataMember]
        public int Month { get; set; }
    }
}
