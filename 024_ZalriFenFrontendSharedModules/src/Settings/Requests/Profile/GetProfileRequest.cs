/*
 * Requests the profile and sends a profile image hash string along with it.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Profile
{
    public class GetProfileRequest : RequestBase
    {
        public string ProfileImageHash { get; set; }
    }
}
