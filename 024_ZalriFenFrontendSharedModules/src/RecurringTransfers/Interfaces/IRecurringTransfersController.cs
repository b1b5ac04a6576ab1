/*
 * Declares the asynchronous recurring transfer operations that a controller exposes on top of
 * IController. Each operation takes one request object and returns a Task of its own response
 * type. Besides reading the recurring transfers bank account and starting and validating a
 * transfer, the interface offers create, modify and delete, each as a SignStart and SignFinish
 * pair. The interface itself sets no call order between any of these methods.
 */
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Requests;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Interfaces
{
    public interface IRecurringTransfersController : IController
    {
        System.Threading.Tasks.Task<GetRecurringTransfersBankAccountResponse> GetRecurringTransfersBankAccount(GetRecurringTransfersBankAccountRequest request);

        System.Threading.Tasks.Task<StartRecurringTransferResponse> StartRecurringTransfer(StartRecurringTransferRequest request);

        System.Threading.Tasks.Task<ValidateRecurringTransferResponse> ValidateRecurringTransfer(ValidateRecurringTransferRequest request);

        /// <summary>
        /// Each SignStart from here down has a matching SignFinish, and no method shares a request
        /// or response type with another.
        /// </summary>
        System.Threading.Tasks.Task<CreateRecurringTransferSignStartResponse> CreateRecurringTransferSignStart(CreateRecurringTransferSignStartRequest request);

        System.Threading.Tasks.Task<CreateRecurringTransferSignFinishResponse> CreateRecurringTransferSignFinish(CreateRecurringTransferSignFinishRequest request);

        System.Threading.Tasks.Task<ModifyRecurringTransferSignStartResponse> ModifyRecurringTransferSignStart(ModifyRecurringTransferSignStartRequest request);

        System.Threading.Tasks.Task<ModifyRecurringTransferSignFinishResponse> ModifyRecurringTransferSignFinish(ModifyRecurringTransferSignFinishRequest request);

        System.Threading.Tasks.Task<DeleteRecurringTransferSignStartResponse> DeleteRecurringTransferSignStart(DeleteRecurringTransferSignStartRequest request);

        System.Threading.Tasks.Task<DeleteRecurringTransferSignFinishResponse> DeleteRecurringTransferSignFinish(DeleteRecurringTransferSignFinishRequest request);
    }
}
