/*
 * Lists QR generation kinds, Epc = 0 and TransferMobileInstallation = 1, both tagged with CopyTo
 * naming QrRequestModel.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Enums
{
    public enum QrGenerationType
    {
        [CopyTo("QrRequestModel")] Epc,
        [CopyTo("QrRequestModel")] TransferMobileInstallation
    }
}
