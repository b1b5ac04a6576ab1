/*
 * Finish results for deleting a transaction in progress: Success is 0, ErrorRetryAllowed is 1 and
 * ErrorBlockInstallation is 2.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Enum
{
    public enum DeleteTransactionInProgressSignFinishResultCode
    {
        Success,
        ErrorRetryAllowed,
        ErrorBlockInstallation
    }
}
