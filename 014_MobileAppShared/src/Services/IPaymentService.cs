/*
 * Declares management of payment files: filtered listing, detail of a file or one of its subsets,
 * deletion, signing and execution. Signing is two-step: the start call takes the files plus an
 * installation file name and bytes, and its response goes to the finish call with the PIN and
 * authentication method.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Payment;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses;

namespace MobileApp.Shared.Services;

public interface IPaymentService
{
    /// <summary>
    /// searchOptions defaults to null, so a call without arguments sends no filter model.
    /// </summary>
    Task<ControllerResult<GetPaymentFilesResponse>> GetPaymentFiles(PaymentFilesFilterModel? searchOptions = null);
    Task<ControllerResult<GetPaymentFileDetailResponse>> GetPaymentFileDetail(string hashedIdPaymentFile);
    /// <summary>
    /// A subset is addressed through its parent file's hashed id as well as its own.
    /// </summary>
    Task<ControllerResult<GetPaymentFileSubsetDetailResponse>> GetPaymentFileSubsetDetail(string hashedIdPaymentFile, string hashedIdPaymentFileSubset);
    Task<ControllerResult<DeletePaymentFilesResponse>> DeletePaymentFiles(List<string> hashedIds);
    Task<ControllerResult<SignPaymentFilesSignStartResponse>> PaymentFileSignStart(List<PaymentFileModel> paymentFiles, string installationFileName, byte[] installationFileByteArray);
    Task<ControllerResult<SignPaymentFilesSignFinishResponse>> PaymentFileSignFinish(SignPaymentFilesSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod, string pin);
    Task<ControllerResult<ExecutePaymentFilesResponse>> ExecutePaymentFiles(List<PaymentFileModel> paymentFiles);
}
