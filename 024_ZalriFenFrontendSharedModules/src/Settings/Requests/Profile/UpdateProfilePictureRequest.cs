/*
 * Uploads a new profile picture as bytes, along with a decimal rotation value.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Profile
{
    public class UpdateProfilePictureRequest : RequestBase
    {
        public byte[] NewProfilePicture { get; set; }
        public decimal Rotation { get; set; }
    }
}
