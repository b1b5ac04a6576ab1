/*
 * Payment schedule change that can also carry new bank details as a bank-details update request.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class UpdatePaymentScheduleRequestV2 : UpdatePaymentScheduleRequest
    {
        public UpdateBankDetailsRequest NewBankDetails { get; set; }
    }
}
