/*
 * Requests the current daily limits; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.About
{
    public class GetDailyLimitsRequest : RequestBase
    {
    }
}
