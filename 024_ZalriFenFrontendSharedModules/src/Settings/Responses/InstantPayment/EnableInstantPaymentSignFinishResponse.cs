/*
 * Response to the finish step of the signing that enables instant payment. Besides the
 * UpdateInstantPaymentResult from ResponseBase, it returns PIN info, a message and a biometric
 * verify action.
 */
using System;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment
{
    public class EnableInstantPaymentSignFinishResponse : ResponseBase<UpdateInstantPaymentResult>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MessageModel Message { get; set; }
        public BiometricAuthenticationVerifyAction Action { get; set; }
    }
}
