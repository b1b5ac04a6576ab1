/*
 * Transaction filter whose date and amount bounds and filter type are nullable, so a caller can
 * leave any of them unset. The statement text is a plain string.
 */
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;
using System;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Models
{
    public class TransactionsFilterModel
    {
        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        public decimal? AmountFrom { get; set; }

        public decimal? AmountTo { get; set; }

        public string Statement { get; set; }

        public TransactionsFilterType? FilterType { get; set; }
    }
}
