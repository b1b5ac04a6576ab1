/*
 * Response to validating a recurring transfer. It holds a validity flag, the validated model, the
 * next execution and end dates, a message, and a ValidationId string of the same name as the one
 * the create and modify sign-start requests send.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses
{
    public class ValidateRecurringTransferResponse : ResponseBase<GeneralResultCode>
    {
        public bool IsValid { get; set; }
        public RecurringTransferModel ValidatedRecurringTransfer { get; set; }
        public DateTime NextExecutionDate { get; set; }
        public DateTime EndDate { get; set; }
        public string ValidationId { get; set; }
        public MessageModel Message { get; set; }
    }
}
