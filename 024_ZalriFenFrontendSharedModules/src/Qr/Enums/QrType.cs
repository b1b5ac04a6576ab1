/*
 * Lists QR kinds, numbered implicitly from SctTransfer = 0 to Wero = 7.
 */
using QuaroNo.Copier;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Enums
{
    public enum QrType
    {
        /// <summary>
        /// SctTransfer and Unknown = 3 have no CopyTo naming QrResultModel; the other six values
        /// do.
        /// </summary>
        SctTransfer,
        [CopyTo("QrResultModel", false)] Payconiq,
        [CopyTo("QrResultModel", false)] Pom,
        Unknown,
        [CopyTo("QrResultModel", false)] Bancontact,
        [CopyTo("QrResultModel", false)] BancontactWhitelistUrl,
        [CopyTo("QrResultModel", false)] BancontactWeroCohabitation,
        [CopyTo("QrResultModel", false)] Wero
    }
}
