/*
 * Models payment data. Payments holds provider output as XML, query strings and a single value,
 * plus form fields and a current card. PaymentProviderRequest and PaymentProviderResponse share
 * ParamsXML through PaymentProviderBase and use the same member names with different types:
 * strings in the request, enums and objects in the response. DirectDebitDetails groups the pay
 * method, card, bank account and recurring details, and two obsolete types describe the older
 * recurring schedule.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ValtaTra.Engage.Portable.Enums;

namespace ValtaTra.Engage.Models
{
    public class Payments : BaseModel
    {
        public string ProviderName { get; set; }
        public string OutputXML { get; set; }
        public string OutputQueryStrings { get; set; }
        public string OutputValue { get; set; }
        public string FormUrl { get; set; }
        public string TransactionId { get; set; }
        /// <summary>
        /// Starts as an empty dictionary, so keys can be added to a new Payments without a null
        /// check.
        /// </summary>
        public Dictionary<string, string> FormData { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Its type is marked obsolete; RecurringPaymentDetails in DirectDebitDetails uses the
        /// replacement type.
        /// </summary>
        public RecurringPaymentSchedule RecurringSchedule { get; set; }
        public CreditCard CurrentCreditCard { get; set; }
    }

    public class PaymentProviderBase
    {
        public string ParamsXML { get; set; }
    }

    public class PaymentProviderRequest : PaymentProviderBase
    {
        public string Gateway { get; set; }

        public string Action { get; set; }

        public string Source { get; set; }

        public double Amount { get; set; }

        public string TransactionId { get; set; }

        /// <summary>
        /// Raw name and value pairs, whereas the response class types the same member as a
        /// ProviderResponse object.
        /// </summary>
        public Dictionary<string, string> ProviderResponse { get; set; }
    }

    public class PaymentProviderResponse : PaymentProviderBase
    {
        public Gateway Gateway { get; set; }

        public PaymentAction Action { get; set; }

        public Source Source { get; set; }

        public PaymentRequestType PaymentRequestType { get; set; }

        public ProviderResponse ProviderResponse { get; set; }

        /// <summary>
        /// Keeps the data as an XElement alongside the typed members above.
        /// </summary>
        public XElement RawData { get; set; }
        
    }

    public class DirectDebitDetails:BaseModel
    {
        /// <summary>
        /// A type nested in DirectDebit, not the PaymentMethod string used on Invoice.
        /// </summary>
        public DirectDebit.PaymentMethod PayMethod { get; set; }
        public CreditCard CurrentCreditCard { get; set; }
        public BankAccount CurrentBankAccount { get; set; }
        public List<RecurringPaymentsDetails> RecurringPaymentDetails { get; set; }
    }
    public class BankAccount
    {
        public string AccountName { get; set; }
        public string AccountNumber { get; set; }
    }
    public class CreditCard
    {
        public string CardName { get; set; }
        /// <summary>
        /// Status and CardType are LookupListItem values carrying code, value and display text;
        /// CardTypeCode is a bare string.
        /// </summary>
        public LookupListItem Status { get; set; }
        public string MaskedNumber { get; set; }
        public string ExpiryDate { get; set; }
        public LookupListItem CardType { get; set; }
        public string CardTypeCode { get; set; }
    }
    [Obsolete("Will be removed in future release, switch to RecurringPaymentsDetails")]
    public class RecurringPaymentSchedule
    {
        public LookupListItem ScheduleType { get; set; }
        public string StartDate { get; set; }
        public string FixedAmount { get; set; }
        public LookupListItem FixedFrequency { get; set; }

        /// <summary>
        /// Starts empty; setting RowsList to null makes the getter return null.
        /// </summary>
        private List<RecurringScheduleRow> _rows = new List<RecurringScheduleRow>();
        public List<RecurringScheduleRow> RowsList
        {
            get
            {
                return _rows;
            }
            set
            {
                _rows = value;
            }
        }
    }

    [Obsolete("Will be removed in future release, switch to RecurringPaymentsDetails")]
    public class RecurringScheduleRow
    {
        public string Amount { get; set; }
        public string DueDate { get; set; }
        public LookupListItem Status { get; set; }
    }

    /// <summary>
    /// Adds an invoice link to the members it inherits from Statement.
    /// </summary>
    public class PaymentTransaction : Statement
    {
        public long InvoiceId { get; set; }
    }

    /// <summary>
    /// The payment provider's reply.
    /// </summary>
    public class ProviderResponse
    {
    }

    /// <summary>
    /// One recurring payment of a direct debit.
    /// </summary>
    public class RecurringPaymentsDetails
    {
    }
}
