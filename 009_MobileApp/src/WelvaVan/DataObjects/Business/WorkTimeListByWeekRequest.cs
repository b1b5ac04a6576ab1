/*
 * Asks for the work time list of one week for an employee, identifying the week by year, month and
 * week number.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeListByWeekRequest : RequestBase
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

        [DataMember]
        public int Month { get; set; }

        /// <summary>
        /// All three are plain ints defaulting to 0, and nothing here checks that Week fits the
        /// given Year and Month.
        /// </summary>
        [DataMember]
        public int Week { get; set; }
    }
}
