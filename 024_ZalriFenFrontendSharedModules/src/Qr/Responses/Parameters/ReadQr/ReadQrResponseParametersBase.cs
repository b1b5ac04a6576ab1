/*
 * Abstract empty base that lets ReadQrCodeResponse hold any of the read-QR parameter subtypes.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses.Parameters.ReadQr
{
    public abstract class ReadQrResponseParametersBase: ModelBase
    {

    }
}
