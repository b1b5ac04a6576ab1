/*
 * Carries one month of work time: weekly items, title lines, per-state colors and pictures,
 * monthly totals of effective, expected, maximal, additional and travel time, and the month's
 * expenses. Each TimeSpan total has a read-only Text twin that formats it through
 * DataObjectsHelper on every read; lacking a DataMember attribute, these twins are not serialized,
 * so only the raw values travel and the text is rebuilt on the receiving side.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelvaVan.DataObjects.Business.Containers;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeListByMonthResponse : ResponseBase
    {
        /// <summary>
        /// Every list starts empty, so a new response can be filled with Add calls without null
        /// checks.
        /// </summary>
        public WorkTimeListByMonthResponse()
        {
            this.StatesBgColor = new List<string>();
            this.StatesPictures = new List<int>();
            this.WorkTimeItems = new List<WorkTimeItemWeekContainer>();
            EmployeesForContext = new List<EmployeeContainer>();
        }

        /// <summary>
        /// StatesBgColor and StatesPictures are separate lists; nothing here keeps their lengths
        /// equal.
        /// </summary>
        [DataMember]
        public IList<string> StatesBgColor { get; set; }

        [DataMember]
        public IList<int> StatesPictures { get; set; }

        [DataMember]
        public Int32 Year { get; set; }

        [DataMember]
        public Int32 Month { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Subtitle { get; set; }

        [DataMember]
        public string LabelSummary { get; set; }

        [DataMember]
        public TimeSpan MonthEffectiveTotalTime { get; set; }
        public string MonthEffectiveTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(MonthEffectiveTotalTime); } }

        /// <summary>
        /// This flag only travels alongside the value; MonthExpectedTotalTimeText still formats the
        /// total regardless of it.
        /// </summary>
        [DataMember]
        public bool HideMonthExpectedTotalTime { get; set; }

        [DataMember]
        public TimeSpan MonthExpectedTotalTime { get; set; }
        public string MonthExpectedTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(MonthExpectedTotalTime); } }

        [DataMember]
        public TimeSpan MonthMaximalTotalTime { get; set; }
        public string MonthMaximalTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(MonthMaximalTotalTime); } }

        [DataMember]
        public bool HideMonthAdditionalTotalTime { get; set; }

        [DataMember]
        public TimeSpan MonthAdditionalTotalTime { get; set; }
        public string MonthAdditionalTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(MonthAdditionalTotalTime); } }

        [DataMember]
        public IList<WorkTimeItemWeekContainer> WorkTimeItems { get; set; }

        [DataMember]
        public bool TravelTimeActive { get; set; }

        [DataMember]
        public TimeSpan MonthEffectiveTravelTimeTotalTime { get; set; }
        public string MonthEffectiveTravelTimeTotalTimeText { get { return DataObjectsHelper.FormatTimeSpan(MonthEffectiveTravelTimeTotalTime); } }

        [DataMember]
        public TimeSpan MonthAdditionalTravelTimeTotalTime { get; set; }
        /// <summary>
        /// Tests TotalMinutes, a double, against zero, so any non-zero span is shown, even 30
        /// seconds at 0.5 minutes; the signed formatter's result is wrapped in parentheses, and
        /// zero yields an empty string.
        /// </summary>
        public string MonthAdditionalTravelTimeTotalTimeText 
        {
            get 
            {
                if (MonthAdditionalTravelTimeTotalTime.TotalMinutes != 0)
                {
                    return "(" + DataObjectsHelper.FormatTimeSpanPlusMinus(MonthAdditionalTravelTimeTotalTime) + ")";
                }

                return string.Empty;
            }
        }

        [DataMember]
        public string CurrencyPattern { get; set; }

        [DataMember]
        public Decimal MonthTotalExpense { get; set; }
        /// <summary>
        /// Without a pattern the plain amount is returned; otherwise the amount fills {0} in
        /// CurrencyPattern.
        /// </summary>
        public string MonthTotalExpenseText
        {
            get 
            {
                if (string.IsNullOrEmpty(CurrencyPattern))
                {
                    return DataObjectsHelper.FormatAmount(MonthTotalExpense);
                }
                return string.Format(CurrencyPattern, DataObjectsHelper.FormatAmount(MonthTotalExpense));
            }
        }

        /// <summary>
        /// Declared as List rather than IList, unlike the other collections here.
        /// </summary>
        [DataMember]
        public List<EmployeeContainer> EmployeesForContext { get; set; }
    }
}
