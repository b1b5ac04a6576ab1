/*
 * Response that lists recurring transfers and, for each string key, whether creation is enabled,
 * plus a message.
 */
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses
{
    public class GetRecurringTransfersBankAccountResponse : ResponseBase<GeneralResultCode>
    {
        public List<RecurringTransferModel> RecurringTransfers { get; set; }
        public Dictionary<string, bool> IsCreationRecurringTransfersEnabled { get; set; }
        public MessageModel Message { get; set; }

        /// <summary>
        /// Both collections are initialised here, so a new response holds an empty list and an
        /// empty dictionary instead of nulls. The public setters can still replace either one,
        /// including with null.
        /// </summary>
        public GetRecurringTransfersBankAccountResponse()
        {
            RecurringTransfers = new List<RecurringTransferModel>();
            IsCreationRecurringTransfersEnabled = new Dictionary<string, bool>();
        }
    }
}
