/*
 * Transaction transfer types; None is 0, and the member order differs from TransferType's.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Enum
{
    public enum TransactionTransferType
    {
        None,
        Belgian,
        International,
        Sepa,
        Mt103
    }
}
