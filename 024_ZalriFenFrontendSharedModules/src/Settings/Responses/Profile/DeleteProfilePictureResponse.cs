/*
 * Response to deleting the profile picture, with a GeneralResultCode and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile
{
    public class DeleteProfilePictureResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
