/*
 * All starts at 1, so the default value 0 matches no member.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Enum
{
    public enum TransactionsFilterType
    {
        All = 1,
        Debit,
        Credit
    }
}
