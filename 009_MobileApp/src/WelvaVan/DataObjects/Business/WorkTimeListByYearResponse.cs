/*
 * Carries a year of work time: monthly items, navigation to the previous and next year, holiday
 * and additional time figures, yearly expenses and the employees for context. Holiday and
 * additional time each come as last state, used and balance, each with a label, a numeric value
 * and preformatted text. TotalExpenseText is the only member computed here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelvaVan.DataObjects.Business.Containers;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeListByYearResponse : ResponseBase
    {
        /// <summary>
        /// These initializers run before the constructor body, so a new response has both flags
        /// false and both years 0 rather than null.
        /// </summary>
        [DataMember]
        public Boolean? GoPreviousYear { get; set; } = false;

        [DataMember]
        public int? PreviousYear { get; set; } = 0;

        [DataMember]
        public Boolean? GoNextYear { get; set; } = false;

        [DataMember]
        public int? NextYear { get; set; } = 0;

        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public WorkTimeListByYearResponse()
        {
            WorkTimeItems = new List<WorkTimeItemMonthContainer>();
            EmployeesForContext = new List<EmployeeContainer>();
        }

        [DataMember]
        public IList<WorkTimeItemMonthContainer> WorkTimeItems { get; set; }

        /// <summary>
        /// Year has no initializer, so unlike the navigation years it is null until set.
        /// </summary>
        [DataMember]
        public Int32? Year { get; set; }

        [DataMember]
        public string HolidayShortText { get; set; }

        [DataMember]
        public string HolidayLastStateLabel { get; set; }
        /// <summary>
        /// Holiday figures come in both hours and days, while additional time has a single value
        /// with no unit stated.
        /// </summary>
        [DataMember]
        public decimal HolidayLastStateValueInHours { get; set; }
        [DataMember]
        public decimal HolidayLastStateValueInDays { get; set; }
        [DataMember]
        public string HolidayLastStateValueText { get; set; }

        [DataMember]
        public string HolidayUsedLabel { get; set; }
        [DataMember]
        public decimal HolidayUsedValueInHours { get; set; }
        [DataMember]
        public decimal HolidayUsedValueInDays { get; set; }
        [DataMember]
        public string HolidayUsedValueText { get; set; }

        [DataMember]
        public string HolidayBalanceLabel { get; set; }
        [DataMember]
        public decimal HolidayBalanceValueInHours { get; set; }
        [DataMember]
        public decimal HolidayBalanceValueInDays { get; set; }
        [DataMember]
        public string HolidayBalanceValueText { get; set; }


        [DataMember]
        public string AdditionalTimeShortText { get; set; }

        [DataMember]
        public string AdditionalTimeLastStateLabel { get; set; }
        [DataMember]
        public decimal AdditionalTimeLastStateValue { get; set; }
        [DataMember]
        public string AdditionalTimeLastStateValueText { get; set; }

        [DataMember]
        public string AdditionalTimeUsedLabel { get; set; }
        [DataMember]
        public decimal AdditionalTimeUsedValue { get; set; }
        [DataMember]
        public string AdditionalTimeUsedValueText { get; set; }

        [DataMember]
        public string AdditionalTimeBalanceLabel { get; set; }
        [DataMember]
        public decimal AdditionalTimeBalanceValue { get; set; }
        [DataMember]
        public string AdditionalTimeBalanceValueText { get; set; }

        [DataMember]
        public string CurrencyPattern { get; set; }

        [DataMember]
        public Decimal TotalExpense { get; set; }
        /// <summary>
        /// Without a pattern the plain FormatAmount result is returned; otherwise the amount fills
        /// {0} in CurrencyPattern, and a pattern naming an index above 0 throws FormatException.
        /// </summary>
        public string TotalExpenseText 
        {
            get 
            {
                if (string.IsNullOrEmpty(CurrencyPattern))
                {
                    return DataObjectsHelper.FormatAmount(TotalExpense);
                }
                return string.Format(CurrencyPattern, DataObjectsHelper.FormatAmount(TotalExpense));
            }
        }

        /// <summary>
        /// A List, not an IList, as in the month response.
        /// </summary>
        [DataMember]
        public List<EmployeeContainer> EmployeesForContext { get; set; }
    }
}
