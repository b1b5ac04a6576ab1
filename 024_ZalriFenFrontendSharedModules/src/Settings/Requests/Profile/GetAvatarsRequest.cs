/*
 * Requests the available avatars; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Profile
{
    public class GetAvatarsRequest : RequestBase
    {
    }
}
