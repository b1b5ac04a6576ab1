/*
 * Obsolete batch signer: Prepare takes an enumerable of stored transfers, with an optional page
 * navigator and sign card PAN that both default to null, and SignStartResponse is settable from
 * outside.
 */
using MobileApp.Shared.Models.Navigation;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;

namespace MobileApp.Shared.Signers;

[Obsolete("Please use IScaStoredTransferSigner")]
public interface IStoredTransferSigner : ISigner
{
    void Prepare(IEnumerable<StoredTransferModel> transfers, IPageNavigator pageNavigator = null, string signCardPan = null);

    StoredTransferSignStartResponse SignStartResponse { get; set; }
}
