/*
 * Lists character sets numbered explicitly from UTF8 = 1 to ISO_8859_15 = 8, so the default 0
 * names no member.
 */
using QuaroNo.Copier;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Enums
{
    public enum CharacterSet
    {
        /// <summary>
        /// Only UTF8 lacks CopyTo naming QrTransferModel; every other value carries it with false.
        /// </summary>
        UTF8 = 1,
        [CopyTo("QrTransferModel", false)] ISO_8859_1 = 2,
        [CopyTo("QrTransferModel", false)] ISO_8859_2 = 3,
        [CopyTo("QrTransferModel", false)] ISO_8859_4 = 4,
        [CopyTo("QrTransferModel", false)] ISO_8859_5 = 5,
        [CopyTo("QrTransferModel", false)] ISO_8859_7 = 6,
        [CopyTo("QrTransferModel", false)] ISO_8859_10 = 7,
        [CopyTo("QrTransferModel", false)] ISO_8859_15 = 8
    }
}
