/*
 * Describes one day for validation: its date as separate year, month and day, a day label,
 * effective, expected and maximal total times, the employee id and a numeric state. Each time has
 * a read-only text twin formatted by DataObjectsHelper on every read and, lacking a DataMember
 * attribute, not serialized.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class ValidationDayContainer
    {
        /// <summary>
        /// Key has no DataMember attribute, so it is not serialized and has to be set on the
        /// receiving side if it is needed.
        /// </summary>
        public String Key { get; set; }

        [DataMember]
        public Int32 Year { get; set; }

        [DataMember]
        public Int32 Month { get; set; }

        [DataMember]
        public Int32 Day { get; set; }

        [DataMember]
        public string DayText { get; set; }

        [DataMember]
        public TimeSpan DayEffectiveTotalTime { get; set; }
        public string DayEffectiveTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(DayEffectiveTotalTime); } }

        [DataMember]
        public TimeSpan DayExpectedTotalTime { get; set; }
        public string DayExpectedTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(DayExpectedTotalTime); } }

        [DataMember]
        public TimeSpan DayMaximalTotalTime { get; set; }
        public string DayMaximalTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(DayMaximalTotalTime); } }

        [DataMember]
        public int EmployeeId { get; set; }

        [DataMember]
        public int State { get; set; }
    }
}
