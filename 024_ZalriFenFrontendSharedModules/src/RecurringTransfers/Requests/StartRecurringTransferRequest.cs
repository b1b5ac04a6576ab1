/*
 * Request with no fields beyond what RequestBase carries.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Requests
{
    public class StartRecurringTransferRequest : RequestBase
    {
    }
}
