/*
 * Kinds of transaction in progress, numbered from Deleted at 0 through InstantPayment at 5.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Enum
{
    public enum TransactionInProgressType
    {
        Deleted,
        Insolvent,
        WaitingForExecutionDate,
        InQueueForExecution,
        ReadOnly,
        InstantPayment
    }
}
