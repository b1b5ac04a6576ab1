/*
 * Sends each QR operation to a web API as a POST: every method passes its request to the base
 * class's PostAsync, along with a lambda that picks the matching IQrController member, and returns
 * the typed response task.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Qr.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Qr.Requests;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses;

namespace MobileApp.Shared.Controllers
{
    internal class QrController : ClientControllerBase<IQrController>, IQrController
    {
        public QrController(IWebApiClient webApiClient) : base(webApiClient) { }

        /// <summary>
        /// Callers are pointed to ReadQrCode, but this method still posts to ReadQrTransfer with
        /// its own request and response types.
        /// </summary>
        [Obsolete("Please use the newer ReadQrCode() function instead.")]
        public Task<ReadQrTransferResponse> ReadQrTransfer(ReadQrTransferRequest request) => PostAsync<ReadQrTransferRequest, ReadQrTransferResponse>(x => x.ReadQrTransfer, request);
        public Task<ReadQrCodeResponse> ReadQrCode(ReadQrCodeRequest request) => PostAsync<ReadQrCodeRequest, ReadQrCodeResponse>(x => x.ReadQrCode, request);
        /// <summary>
        /// This one likewise still works alongside GenerateQrCode, and each posts to its own
        /// member.
        /// </summary>
        [Obsolete("Please use the newer GenerateQrCode() function instead.")]
        public Task<GenerateQrResponse> GenerateQr(GenerateQrRequest request) => PostAsync<GenerateQrRequest, GenerateQrResponse>(x => x.GenerateQr, request);
        public Task<GenerateQrCodeResponse> GenerateQrCode(GenerateQrCodeRequest request) => PostAsync<GenerateQrCodeRequest, GenerateQrCodeResponse>(x => x.GenerateQrCode, request);
    }
}
