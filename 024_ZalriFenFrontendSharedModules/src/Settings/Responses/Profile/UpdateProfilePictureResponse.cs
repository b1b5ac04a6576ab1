/*
 * Response to updating the profile picture, with a GeneralResultCode and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile
{
    public class UpdateProfilePictureResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
