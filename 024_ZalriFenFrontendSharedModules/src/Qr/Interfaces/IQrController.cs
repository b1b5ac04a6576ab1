/*
 * Declares the asynchronous QR contract, extending IController: two read members and two generate
 * members, each taking one request and returning a Task of its own response.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Qr.Requests;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Interfaces
{
    public interface IQrController : IController
    {
        Task<ReadQrTransferResponse> ReadQrTransfer(ReadQrTransferRequest request);
        Task<ReadQrCodeResponse>     ReadQrCode(ReadQrCodeRequest request);
        Task<GenerateQrResponse>     GenerateQr(GenerateQrRequest request);
        Task<GenerateQrCodeResponse> GenerateQrCode(GenerateQrCodeRequest request);
    }
}
