/*
 * Exposes the transfer operations of ITransfersController to the mobile client, each as one
 * PostAsync call on the inherited base controller. The call carries the typed request and a lambda
 * naming the matching interface member. SEPA and international transfers each have Start, Check
 * and Store calls with their own request and response types.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Transfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transfers.Request;
using ZalriFen.Frontend.Shared.Modules.Transfers.Response;

namespace MobileApp.Shared.Controllers
{
    internal class TransfersController(IWebApiClient webApiClient) : ClientControllerBase<ITransfersController>(webApiClient), ITransfersController
    {
        /// <summary>
        /// The methods are not chained. Calling Start, then Check, then Store, and copying values
        /// from one response into the next request, is left to the caller.
        /// </summary>
        public Task<StartTransferSepaResponse> StartTransferSepa(StartTransferSepaRequest request) => PostAsync<StartTransferSepaRequest, StartTransferSepaResponse>(x => x.StartTransferSepa, request);

        public Task<CheckTransferSepaResponse> CheckTransferSepa(CheckTransferSepaRequest request) => PostAsync<CheckTransferSepaRequest, CheckTransferSepaResponse>(x => x.CheckTransferSepa, request);

        public Task<StoreTransferSepaResponse> StoreTransferSepa(StoreTransferSepaRequest request) => PostAsync<StoreTransferSepaRequest, StoreTransferSepaResponse>(x => x.StoreTransferSepa, request);

        /// <summary>
        /// The international methods follow the same pattern as the SEPA ones but use separate
        /// types, so a change to one flow does not reach the other.
        /// </summary>
        public Task<StartTransferInternationalResponse> StartTransferInternational(StartTransferInternationalRequest request) => PostAsync<StartTransferInternationalRequest, StartTransferInternationalResponse>(x => x.StartTransferInternational, request);

        public Task<CheckTransferInternationalResponse> CheckTransferInternational(CheckTransferInternationalRequest request) => PostAsync<CheckTransferInternationalRequest, CheckTransferInternationalResponse>(x => x.CheckTransferInternational, request);

        public Task<StoreTransferInternationalResponse> StoreTransferInternational(StoreTransferInternationalRequest request) => PostAsync<StoreTransferInternationalRequest, StoreTransferInternationalResponse>(x => x.StoreTransferInternational, request);
    }
}
