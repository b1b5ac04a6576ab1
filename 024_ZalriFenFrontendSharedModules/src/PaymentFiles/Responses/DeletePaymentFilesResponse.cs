/*
 * Response that adds no members to ResponseWithMessageBase over GeneralResultCode.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses
{
    public class DeletePaymentFilesResponse : ResponseWithMessageBase<GeneralResultCode>
    {
    }
}
