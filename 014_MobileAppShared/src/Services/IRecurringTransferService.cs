/*
 * Declares recurring transfer handling keyed by account IBAN: listing for one or several IBANs,
 * lookup by hashed reference, and create, modify and delete operations. Every sign-finish call
 * takes the response of its matching sign-start call together with the PIN and authentication
 * method, so start must complete first. Create and modify sign-start need a validationId, delete
 * does not, and only ValidateRecurringTransfer takes a beneficiary verification id.
 */
using MobileApp.Shared.Models.Accounts.Details.Actions.RecurringTransfers;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses;

namespace MobileApp.Shared.Services;

public interface IRecurringTransferService
{
    Task<ControllerResult<GetRecurringTransfersBankAccountResponse>> GetRecurringTransfers(string iban);
    /// <summary>
    /// Overload for several IBANs; it returns the same response type as the single-IBAN form, so
    /// callers can handle both results the same way.
    /// </summary>
    Task<ControllerResult<GetRecurringTransfersBankAccountResponse>> GetRecurringTransfers(List<string> ibans);
    /// <summary>
    /// Returns a bare nullable model rather than a ControllerResult, so callers must handle a null
    /// result.
    /// </summary>
    Task<RecurringTransferModel?> GetRecurringTransferByReferenceHashed(string iban, string referenceHashed);
    Task<ControllerResult<StartRecurringTransferResponse>> StartRecurringTransfer();
    Task<ControllerResult<ValidateRecurringTransferResponse>> ValidateRecurringTransfer(RecurringTransferModel recurringTransfer, string beneficiaryVerificationId);
    Task<ControllerResult<CreateRecurringTransferSignStartResponse>> CreateRecurringTransferSignStart(RecurringTransferModel recurringTransfer, string validationId, string installationFileName, byte[] installationFileByteArray);
    Task<ControllerResult<CreateRecurringTransferSignFinishResponse>> CreateRecurringTransferSignFinish(CreateRecurringTransferSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod);
    Task<ControllerResult<ModifyRecurringTransferSignStartResponse>> ModifyRecurringTransferSignStart(RecurringTransferModel recurringTransfer, string validationId, string installationFileName, byte[] installationFileByteArray);
    Task<ControllerResult<ModifyRecurringTransferSignFinishResponse>> ModifyRecurringTransferSignFinish(ModifyRecurringTransferSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod);
    /// <summary>
    /// Deletion needs only the transfer and the installation file, with no validation id.
    /// </summary>
    Task<ControllerResult<DeleteRecurringTransferSignStartResponse>> DeleteRecurringTransferSignStart(RecurringTransferModel recurringTransfer, string installationFileName, byte[] installationFileByteArray);
    Task<ControllerResult<DeleteRecurringTransferSignFinishResponse>> DeleteRecurringTransferSignFinish(DeleteRecurringTransferSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod);
}
