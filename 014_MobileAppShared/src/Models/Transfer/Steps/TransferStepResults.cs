using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;
using ZalriFen.Frontend.Shared.Modules.Transfers.Response;

namespace MobileApp.Shared.Models.Transfer.Steps;

/// <summary>
/// The start of a new transfer: the accounts and beneficiaries to choose from and the dates allowed.
/// </summary>
public class StartTransferSepaResult : ControllerResult<StartTransferSepaResponse>;

/// <summary>
/// A stored, unsigned transfer fetched to be edited or signed.
/// </summary>
public class GetStoredTransferResult : ControllerResult<GetUnsignedStoredTransferByIdResponse>
{
    public StoredTransferModel Transfer => Response?.TransferToSign;
}
