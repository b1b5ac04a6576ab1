/*
 * Reply to an expense change: the day as year, month and day, the affected expense, and a total
 * expense with an optional currency pattern.
 */
using System;
using System.Runtime.Serialization;
using WelvaVan.DataObjects.Business.Containers;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ExpenseModifyResponse : ResponseBase
    {
        public ExpenseModifyResponse()
        {
            Expense = new ExpenseContainer();
        }

        [DataMember]
        public Int32 Year { get; set; }

        [DataMember]
        public Int32 Month { get; set; }

        [DataMember]
        public Int32 Day { get; set; }

        [DataMember]
        public string CurrencyPattern { get; set; }

        [DataMember]
        public Decimal TotalExpense { get; set; }
        /// <summary>
        /// Without a pattern the plain FormatAmount result is returned; otherwise the amount fills
        /// the pattern's {0} slot, so a pattern "{0} EUR" appends the suffix, while a pattern
        /// naming index 1 or higher throws FormatException.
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

        [DataMember]
        public ExpenseContainer Expense { get; set; }
    }
}
