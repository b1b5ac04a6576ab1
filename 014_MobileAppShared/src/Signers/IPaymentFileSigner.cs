/*
 * Extends ISigner with Prepare taking a List of PaymentFileModel items at once.
 */
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace MobileApp.Shared.Signers;

public interface IPaymentFileSigner : ISigner
{
    void Prepare(List<PaymentFileModel> paymentFiles);
}
