using System;
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses
{
    /// <summary>
    /// Branding and feature switches needed before login.
    /// </summary>
    public class LoginConfigResponse : ResponseBase<GeneralResultCode>
    {
        public string LoginTextColorHex { get; set; }
        public string LoginTextShadowColorHex { get; set; }
        /// <summary>
        /// The image bytes; the request sends the hash of the current image alongside.
        /// </summary>
        public byte[] LoginBackgroundImage { get; set; }
        /// <summary>
        /// Kept for older clients; EnabledRegistrationTypes carries this setting.
        /// </summary>
        [Obsolete("Use EnabledRegistrationTypes")]
        public bool IsRegistratieViaVestigingEnabled { get; set; }
        public List<RegistrationType> EnabledRegistrationTypes { get; set; }

        /// <summary>
        /// If this functionality is enabled the user can select a different language from the one suggested by the Bank
        /// </summary>
        public bool IsMultiLanguageEnabled { get; set; }

        /// <summary>
        /// If enabled the frontend can check if there's a payment to retrieve
        /// </summary>
        public bool IsMobilePaymentRetrieveEnabled { get; set; }

        /// <summary>
        /// If enabled the frontend initiate a payment, otherwise the functionality is only to view incoming payments
        /// </summary>
        public bool IsMobilePaymentInitiateEnabled { get; set; }
        /// <summary>
        /// Link to support for QR codes.
        /// </summary>
        public string QrCodesSupportUri { get; set; }

        public bool IsSctPaymentsUnavailable { get; set; }
        /// <summary>
        /// The text shown while SCT payments are unavailable, despite the Is prefix in its name.
        /// </summary>
        public string IsSctPaymentsUnavailableMessage { get; set; }

        public bool IsInstantPaymentsUnavailable { get; set; }
        /// <summary>
        /// The text shown while instant payments are unavailable.
        /// </summary>
        public string InstantPaymentsUnavailableMessage { get; set; }
    }
}
