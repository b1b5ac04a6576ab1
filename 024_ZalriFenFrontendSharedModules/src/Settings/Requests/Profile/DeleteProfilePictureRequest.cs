/*
 * Deletes the profile picture; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Profile
{
    public class DeleteProfilePictureRequest : RequestBase
    {
    }
}
