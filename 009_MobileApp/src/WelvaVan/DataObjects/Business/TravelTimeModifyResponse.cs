/*
 * Reply after a travel time change. It gives the day as Year, Month and Day and eight TimeSpan
 * totals covering the day's effective, expected and maximal time and several travel time figures.
 * Each TimeSpan has a read-only Text companion that formats it through
 * DataObjectsHelper.FormatTimeSpan on every read.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class TravelTimeModifyResponse : ResponseBase
    {
        public TravelTimeModifyResponse()
        {
        }

        [DataMember]
        public int Year { get; set; }
        [DataMember]
        public int Month { get; set; }
        [DataMember]
        public int Day { get; set; }
        [DataMember]
        public TimeSpan DayEffectiveTotalTime { get; set; }
        /// <summary>
        /// The Text properties carry no DataMember attribute, so under this DataContract they are
        /// left out of the serialized form and rebuilt from the TimeSpan. For example, 7 h 45 min
        /// gives "7:45" and 26 h 5 min gives "26:05".
        /// </summary>
        public string DayEffectiveTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(this.DayEffectiveTotalTime); } }
        [DataMember]
        public TimeSpan DayExpectedTotalTime { get; set; }
        public string DayExpectedTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(this.DayExpectedTotalTime); } }
        [DataMember]
        public TimeSpan DayMaximalTotalTime { get; set; }
        public string DayMaximalTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(this.DayMaximalTotalTime); } }
        [DataMember]
        public TimeSpan TravelTimeTotalTime { get; set; }
        public string TravelTimeTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeTotalTime); } }
        [DataMember]
        public TimeSpan TravelTimeExpectedTotalTime { get; set; }
        public string TravelTimeExpectedTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeExpectedTotalTime); } }
        [DataMember]
        public TimeSpan TravelTimeMaximalTotalTime { get; set; }
        public string TravelTimeMaximalTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeMaximalTotalTime); } }
        [DataMember]
        public TimeSpan TravelTimeAdditionalTotalTime { get; set; }
        public string TravelTimeAdditionalTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeAdditionalTotalTime); } }
        [DataMember]
        public TimeSpan TravelTimeNotLinkedToWorkTime { get; set; }
        /// <summary>
        /// A negative span keeps its sign, so minus 15 minutes gives "-0:15".
        /// </summary>
        public string TravelTimeNotLinkedToWorkTimeText { get { return DataObjectsHelper.FormatTimeSpan(this.TravelTimeNotLinkedToWorkTime); } }
    }
}
