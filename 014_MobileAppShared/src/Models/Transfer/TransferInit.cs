using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;

namespace MobileApp.Shared.Models.Transfer;

/// <summary>
/// What a transfer starts from: a stored transfer to change, or the account to send from.
/// </summary>
public class TransferInit
{
    public StoredTransferModel StoredTransfer { get; init; }

    public BankAccountModel FromAccount { get; init; }
}
