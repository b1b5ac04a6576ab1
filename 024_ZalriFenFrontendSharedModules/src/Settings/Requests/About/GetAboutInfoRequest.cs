/*
 * Requests the about information; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.About
{
    public class GetAboutInfoRequest : RequestBase
    {
    }
}
