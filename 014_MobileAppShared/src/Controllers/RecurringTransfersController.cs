/*
 * Client-side implementation of the recurring-transfer operations, in which each of the nine
 * methods passes its request to the inherited PostAsync with a selector naming the matching
 * interface member. Lookup of the bank account, validation and start take one call each, while
 * create, modify and delete are each split into a SignStart and a SignFinish call. The class holds
 * no fields, so any order between a Start and its Finish call is left to the caller.
 */
using System.Threading.Tasks;
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Requests;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses;

namespace MobileApp.Shared.Controllers
{
    internal class RecurringTransfersController : ClientControllerBase<IRecurringTransfersController>, IRecurringTransfersController
    {
        /// <summary>
        /// The client is only handed to the base class, and this class keeps no reference to it.
        /// </summary>
        public RecurringTransfersController(IWebApiClient webApiClient) : base(webApiClient)
        {
        }

        /// <summary>
        /// The selector names the interface method without invoking it, so the request goes out
        /// only through PostAsync; a new operation needs its interface member, request and response
        /// types, and a selector like this.
        /// </summary>
        public Task<GetRecurringTransfersBankAccountResponse> GetRecurringTransfersBankAccount(GetRecurringTransfersBankAccountRequest request) => PostAsync<GetRecurringTransfersBankAccountRequest, GetRecurringTransfersBankAccountResponse>(x => x.GetRecurringTransfersBankAccount, request);

        public Task<StartRecurringTransferResponse> StartRecurringTransfer(StartRecurringTransferRequest request) => PostAsync<StartRecurringTransferRequest, StartRecurringTransferResponse>(x => x.StartRecurringTransfer, request);

        public Task<ValidateRecurringTransferResponse> ValidateRecurringTransfer(ValidateRecurringTransferRequest request) => PostAsync<ValidateRecurringTransferRequest, ValidateRecurringTransferResponse>(x => x.ValidateRecurringTransfer, request);

        /// <summary>
        /// There is no await or try block here, so whatever PostAsync returns or throws reaches the
        /// caller unchanged.
        /// </summary>
        public Task<CreateRecurringTransferSignStartResponse> CreateRecurringTransferSignStart(CreateRecurringTransferSignStartRequest request) => PostAsync<CreateRecurringTransferSignStartRequest, CreateRecurringTransferSignStartResponse>(x => x.CreateRecurringTransferSignStart, request);

        public Task<CreateRecurringTransferSignFinishResponse> CreateRecurringTransferSignFinish(CreateRecurringTransferSignFinishRequest request) => PostAsync<CreateRecurringTransferSignFinishRequest, CreateRecurringTransferSignFinishResponse>(x => x.CreateRecurringTransferSignFinish, request);

        /// <summary>
        /// This works like the create pair, with its own request and response types.
        /// </summary>
        public Task<ModifyRecurringTransferSignStartResponse> ModifyRecurringTransferSignStart(ModifyRecurringTransferSignStartRequest request) => PostAsync<ModifyRecurringTransferSignStartRequest, ModifyRecurringTransferSignStartResponse>(x => x.ModifyRecurringTransferSignStart, request);

        public Task<ModifyRecurringTransferSignFinishResponse> ModifyRecurringTransferSignFinish(ModifyRecurringTransferSignFinishRequest request) => PostAsync<ModifyRecurringTransferSignFinishRequest, ModifyRecurringTransferSignFinishResponse>(x => x.ModifyRecurringTransferSignFinish, request);

        /// <summary>
        /// Deletion is split into the same two signing steps.
        /// </summary>
        public Task<DeleteRecurringTransferSignStartResponse> DeleteRecurringTransferSignStart(DeleteRecurringTransferSignStartRequest request) => PostAsync<DeleteRecurringTransferSignStartRequest, DeleteRecurringTransferSignStartResponse>(x => x.DeleteRecurringTransferSignStart, request);

        public Task<DeleteRecurringTransferSignFinishResponse> DeleteRecurringTransferSignFinish(DeleteRecurringTransferSignFinishRequest request) => PostAsync<DeleteRecurringTransferSignFinishRequest, DeleteRecurringTransferSignFinishResponse>(x => x.DeleteRecurringTransferSignFinish, request);
    }
}
