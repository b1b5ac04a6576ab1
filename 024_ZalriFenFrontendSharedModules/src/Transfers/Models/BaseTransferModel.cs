/*
 * Abstract base for transfer payloads holding amount, execution date, statement, debtor IBAN and
 * creditor details; each subclass fixes TransferType through the abstract getter, and ToString
 * flattens every field into one line.
 */
using System;
using QuaroNo.Models;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Models
{
    public abstract class BaseTransferModel : ModelBase
    {
        public decimal Amount { get; set; }
        public DateTime ExecutionDate { get; set; }
        public string Statement { get; set; }
        public bool StatementIsOgm { get; set; }

        public string DebitIban { get; set; }

        public string CreditIban { get; set; }
        public string CreditName { get; set; }
        public string CreditAddress { get; set; }
        public string CreditPostalCode { get; set; }
        public string CreditCity { get; set; }
        public string CreditCountryIso { get; set; }

        /// <summary>
        /// Has no setter, so a transfer's type comes only from its concrete class and a serializer
        /// cannot assign it.
        /// </summary>
        public abstract TransferType TransferType { get; }

        public override string ToString()
        {
            // Interpolation formats Amount and ExecutionDate with the current thread culture, and
            // null strings show as empty text; for example, Amount 12.5 prints as "Bedrag 12.5" or
            // "Bedrag 12,5".
            return $"Bedrag {Amount}, " +
                   $"ExecutionDate {ExecutionDate}, " +
                   $"Statement {Statement}, " +
                   $"StatementIsOgm {StatementIsOgm}, " +
                   $"DebitIban {DebitIban}, CreditIban {CreditIban}, CreditName {CreditName}, CreditAddress {CreditAddress}, CreditPostalCode {CreditPostalCode}, CreditCity {CreditCity}, CreditCountryIso {CreditCountryIso}, " +
                   $"Type {TransferType}";
        }
    }
}
