/*
 * Request that lists the bank account numbers whose recurring transfers are asked for. The list is
 * not initialised, so it is null unless set.
 */
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Requests
{
    public class GetRecurringTransfersBankAccountRequest : RequestBase
    {
        public List<string> BankAccountNumbers { get; set; }
    }
}
