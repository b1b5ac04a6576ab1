/*
 * Read-QR parameters subtype with no fields, so only its type tells it apart from the others.
 */
namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses.Parameters.ReadQr
{
    public class WeroReadQrResponseParameters: ReadQrResponseParametersBase
    {
    }
}
