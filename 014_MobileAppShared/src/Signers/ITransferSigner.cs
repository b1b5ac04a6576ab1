/*
 * Obsolete single-transfer counterpart of IStoredTransferSigner: Prepare takes one
 * StoredTransferModel with the same null-defaulting navigator and PAN, and it exposes the same
 * settable SignStartResponse type.
 */
using MobileApp.Shared.Models.Navigation;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;

namespace MobileApp.Shared.Signers;

[Obsolete("Please use IScaTransferSigner")]
public interface ITransferSigner : ISigner
{
    void Prepare(StoredTransferModel transfer, IPageNavigator pageNavigator = null, string signCardPan = null);

    public StoredTransferSignStartResponse SignStartResponse { get; set; }
}
