/*
 * Extends ISigner with Prepare taking a Transaction from the account timeline models.
 */
using MobileApp.Shared.Models.Accounts.Details.Timeline;

namespace MobileApp.Shared.Signers;

public interface IScheduledTransactionCancelSigner : ISigner
{
    void Prepare(Transaction transaction);
}
