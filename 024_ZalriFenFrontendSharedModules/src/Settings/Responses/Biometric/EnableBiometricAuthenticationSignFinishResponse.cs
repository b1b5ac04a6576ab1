/*
 * This is the finish reply of enabling biometric authentication, coded by
 * UpdateBiometricAuthenticationResult, and it carries PIN information and a message.
 */
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Biometric
{
    public class EnableBiometricAuthenticationSignFinishResponse : ResponseBase<UpdateBiometricAuthenticationResult>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }
}
