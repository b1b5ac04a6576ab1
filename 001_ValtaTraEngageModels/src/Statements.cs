/*
 * Account statement model: a list of statement lines, a list of per-month running balances and a
 * list of direct debit payment transactions, each exposed through a property over a private
 * backing list.
 */
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class Statements : BaseModel
    {
        /// <summary>
        /// The backing lists start empty, so the getters on a new Statements return empty lists,
        /// not null. Assigning null through a setter does make that getter return null.
        /// </summary>
        private List<MonthGroup> _monthItemValues = new List<MonthGroup>();
        private List<Statement> _statements = new List<Statement>();
        private List<PaymentTransaction> _directDebitPayments = new List<PaymentTransaction>();
        
        public List<MonthGroup> MonthItemValues
        {
            get { return _monthItemValues; }
            set { _monthItemValues = value; }
        }

        public List<Statement> StatementsList
        {
            get { return _statements; }
            set { _statements = value; }
        }

        public List<PaymentTransaction> DirectDebitPaymentList
        {
            get { return _directDebitPayments; }
            set { _directDebitPayments = value; }
        }
    }

    /// <summary>
    /// One month's name with its running balance, kept as a string.
    /// </summary>
    public class MonthGroup
    {
        public string MonthName { get; set; }
        public string RunningBalance {get; set; }
    }

    /// <summary>
    /// Dates and amounts are held as strings, so any parsing or formatting happens outside this
    /// model. The two flags mark invoice lines and actioned lines.
    /// </summary>
    public class Statement
    {
        public long Id { get; set; }
        public string TranDescription { get; set; }
        public string TranType { get; set; }
        public string TranDate { get; set; }
        public string TranAmount { get; set; }
        public string Descr { get; set; }
        public string Colour { get; set; }
        public string Icon { get; set; }
        public string MonthName { get; set; }
        public bool IsInvoice { get; set; }
        public bool Actioned { get; set; }
    }
}
