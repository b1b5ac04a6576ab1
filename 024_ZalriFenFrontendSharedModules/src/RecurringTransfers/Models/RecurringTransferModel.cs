/*
 * Models one recurring transfer, with its debit and credit parties described by the nested
 * TransferClientModel. Reference, amount, balance and the number of transfers are nullable. The
 * dates, frequency type and interval are not, so a date that was never set reads as
 * DateTime.MinValue rather than null. The model implements the IListItem interface, so it can
 * appear wherever that interface is expected.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models
{
    public class RecurringTransferModel : QuaroNo.Interfaces.IListItem
    {
        public int? Reference { get; set; }
        public string ReferenceDebitAccountNumber { get; set; }
        public string ReferenceHashed { get; set; }
        public RecurringTransferAmount AmountType { get; set; }
        public string TypeDescription { get; set; }
        public string AmountTypeDescription { get; set; }
        public decimal? Amount { get; set; }
        public TransferClientModel TransferDebit { get; set; }
        public decimal? BankAccountBalance { get; set; }
        public string Description { get; set; }
        public TransferClientModel TransferCredit { get; set; }
        public string Statement { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime CancellationStartDate { get; set; }
        public DateTime CancellationEndDate { get; set; }
        public DateTime NextExecution { get; set; }
        public bool IsNextExecutionAvailable { get; set; }
        public RecurringTransferFrequency FrequencyType { get; set; }
        /// <summary>
        /// This is a plain int paired with FrequencyType. The code fixes neither its unit nor its
        /// range, and it defaults to zero.
        /// </summary>
        public int FrequencyInterval { get; set; }
        public string FrequencyTypeDescription { get; set; }
        /// <summary>
        /// Nullable, unlike FrequencyInterval, so the count of transfers can be absent.
        /// </summary>
        public int? AmountTransfers { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsActive { get; set; }
        public DateTime LastModification { get; set; }
        public string EncryptedMAC { get; set; }
    }

    /// <summary>
    /// One party of a transfer: name, address, bank details, a flag for whether the account is the
    /// user's own, and a non-nullable decimal balance that defaults to zero.
    /// </summary>
    public class TransferClientModel
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Bic { get; set; }
        public string BankName { get; set; }
        public string Country { get; set; }
        public string CountryIso { get; set; }
        public string BankAccountNumber { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public decimal Balance { get; set; }
        public bool IsOwnBankAccount { get; set; }
    }
}
