/*
 * Carries only RequestBase members and declares no fields of its own.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Requests
{
    public class GetOverviewItemsToSignRequest : RequestBase
    {
    }
}
