/*
 * Request by a validator to apply a validation action to one employee's day. It lists the affected
 * work-time and expense items by integer id and can add optional ValidationForSup and
 * ValidationForPm flags, an optional project id and a remark.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationDayChangeRequest : RequestBase
    {
        /// <summary>
        /// Both id lists start empty, so a request with no items sends empty lists rather than
        /// null.
        /// </summary>
        public ValidationDayChangeRequest()
        {
            ValidationWorkTimeItems = new List<int>();
            ValidationExpenseItems = new List<int>();
        }

        [DataMember]
        public string ValidatorUser { get; set; }
        [DataMember]
        public int? ValidatorUserId { get; set; }
        [DataMember]
        public int? EmployeeId { get; set; }
        [DataMember]
        public int Year { get; set; }
        [DataMember]
        public int Month { get; set; }
        [DataMember]
        public int Day { get; set; }
        [DataMember]
        public IList<int> ValidationWorkTimeItems { get; set; }
        [DataMember]
        public IList<int> ValidationExpenseItems { get; set; }
        [DataMember]
        public bool? ValidationForSup { get; set; }
        [DataMember]
        public bool? ValidationForPm { get; set; }
        [DataMember]
        public int? ValidationProjectId { get; set; }
        /// <summary>
        /// ValidationAction is a plain int, so sender and receiver must agree on what each value
        /// means.
        /// </summary>
        [DataMember]
        public int ValidationAction { get; set; }
        [DataMember]
        public string ValidationRemark { get; set; }
    }
}
