using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Transfers.Request;
using ZalriFen.Frontend.Shared.Modules.Transfers.Response;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Interfaces
{
    //------------------------------------------------------------------------
    // INTERFACE ITransfersController
    //------------------------------------------------------------------------
    public interface ITransfersController : IController
    {
        /// <summary>
        /// StartTransferSepa
        /// </summary>
        Task<StartTransferSepaResponse> StartTransferSepa(StartTransferSepaRequest request);
        /// <summary>
        /// CheckTransferSepa
        /// </summary>
        Task<CheckTransferSepaResponse> CheckTransferSepa(CheckTransferSepaRequest request);
        /// <summary>
        /// StoreTransferSepa
        /// </summary>
        Task<StoreTransferSepaResponse> StoreTransferSepa(StoreTransferSepaRequest request);
        /// <summary>
        /// StartTransferInternational
        /// </summary>
        Task<StartTransferInternationalResponse> StartTransferInternational(StartTransferInternationalRequest request);
        /// <summary>
        /// CheckTransferInternational
        /// </summary>
        Task<CheckTransferInternationalResponse> CheckTransferInternational(CheckTransferInternationalRequest request);
        /// <summary>
        /// StoreTransferInternational
        /// </summary>
        Task<StoreTransferInternationalResponse> StoreTransferInternational(StoreTransferInternationalRequest request);
    }
}
