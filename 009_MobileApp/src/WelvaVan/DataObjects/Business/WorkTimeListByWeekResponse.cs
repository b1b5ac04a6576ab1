/*
 * Returns one week of work time: year, month and week number, header texts, and weekly totals as
 * TimeSpans. It also carries travel time and expense totals, the per-day items and the employees
 * for context. Only [DataMember] properties are serialized. The *Text properties are computed on
 * each read from their source values through DataObjectsHelper, so they stay in step with them.
 * Hide flags sit beside the expected and additional totals.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeListByWeekResponse : ResponseBase
    {
        /// <summary>
        /// Each of the four collections starts as an empty list; the scalar totals keep their zero
        /// defaults.
        /// </summary>
        public WorkTimeListByWeekResponse()
        {
            this.StatesBgColor = new System.Collections.Generic.List<string>();
            this.StatesPictures = new System.Collections.Generic.List<int>();

            this.WorkTimeItems = new System.Collections.Generic.List<Containers.WorkTimeItemDayContainer>();
            this.EmployeesForContext = new System.Collections.Generic.List<Containers.EmployeeContainer>();
        }

        [DataMember]
        public System.Collections.Generic.IList<string> StatesBgColor { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<int> StatesPictures { get; set; }

        [DataMember]
        public int Year { get; set; }

        [DataMember]
        public int Month { get; set; }

        [DataMember]
        public int Week { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Subtitle { get; set; }

        [DataMember]
        public string LabelSummary { get; set; }

        [DataMember]
        public TimeSpan WeekEffectiveTotalTime { get; set; }
        /// <summary>
        /// Not serialized. Each read formats WeekEffectiveTotalTime anew, as the other *Text
        /// properties of this class do with their own values.
        /// </summary>
        public string WeekEffectiveTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.WeekEffectiveTotalTime); }
        }

        /// <summary>
        /// HideWeekExpectedTotalTime only sits beside the expected total; the total and its text
        /// are still present whichever way the flag is set.
        /// </summary>
        [DataMember]
        public bool HideWeekExpectedTotalTime { get; set; }

        [DataMember]
        public TimeSpan WeekExpectedTotalTime { get; set; }
        public string WeekExpectedTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.WeekExpectedTotalTime); }
        }

        [DataMember]
        public TimeSpan WeekMaximalTotalTime { get; set; }
        public string WeekMaximalTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.WeekMaximalTotalTime); }
        }

        [DataMember]
        public bool HideWeekAdditionalTotalTime { get; set; }

        [DataMember]
        public TimeSpan WeekAdditionalTotalTime { get; set; }
        public string WeekAdditionalTotalTimeText
        {
            // Uses FormatTimeSpanPlusMinus rather than FormatTimeSpan; the effective and maximal
            // totals use the plain formatter.
            get { return DataObjectsHelper.FormatTimeSpanPlusMinus(this.WeekAdditionalTotalTime); }
        }

        [DataMember]
        public bool IsVerifiedAndLocked { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<Containers.WorkTimeItemDayContainer> WorkTimeItems { get; set; }

        [DataMember]
        public bool TravelTimeActive { get; set; }

        [DataMember]
        public TimeSpan WeekEffectiveTravelTimeTotalTime { get; set; }
        public string WeekEffectiveTravelTimeTotalTimeText
        {
            get { return DataObjectsHelper.FormatTimeSpan(this.WeekEffectiveTravelTimeTotalTime); }
        }

        [DataMember]
        public TimeSpan WeekAdditionalTravelTimeTotalTime { get; set; }
        public string WeekAdditionalTravelTimeTotalTimeText
        {
            get
            {
                // Compares TotalMinutes with 0.0, so only an exactly zero span yields an empty
                // string. A 30-second span has TotalMinutes 0.5 and is still bracketed, and
                // negative spans are bracketed too.
                if (this.WeekAdditionalTravelTimeTotalTime.TotalMinutes != 0.0)
                {
                    return "(" + DataObjectsHelper.FormatTimeSpanPlusMinus(this.WeekAdditionalTravelTimeTotalTime) + ")";
                }

                return String.Empty;               
            }
        } 

        [DataMember]
        public string CurrencyPattern { get; set; }

        [DataMember]
        public decimal WeekTotalExpense { get; set; }
        /// <summary>
        /// A null or empty CurrencyPattern gives the bare amount text; otherwise the amount text
        /// fills the pattern's {0}.
        /// </summary>
        public string WeekTotalExpenseText
        {
            get 
            {
                if (String.IsNullOrEmpty(this.CurrencyPattern))
                {
                    return DataObjectsHelper.FormatAmount(this.WeekTotalExpense);
                }
                else
                {
                    return String.Format(this.CurrencyPattern, DataObjectsHelper.FormatAmount(this.WeekTotalExpense));
                }
            }
        }

        /// <summary>
        /// A concrete List, while the other collections here are typed as IList.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.List<Containers.EmployeeContainer> EmployeesForContext { get; set; }
    }
}
