using MobileApp.Shared.Models.Qr;
using System;

namespace MobileApp.Shared.Processors
{
    /// <summary>
    /// Handles processing of a scanned QR code.
    /// </summary>
    public interface IQrProcessor
    {
        /// <summary>
        /// Parses the raw data of an online registration QR code.
        /// </summary>
        RegistrationQrCode ParseOnlineRegistrationQr(string rawData);

        /// <summary>
        /// Parses the raw data of an office registration QR code.
        /// </summary>
        RegistrationQrCode ParseOfficeRegistrationQr(string rawData);

        /// <summary>
        /// Parses the raw data of a QR code into the legacy object.
        /// Should no longer be used, as it will be removed in the future.
        /// </summary>
        [Obsolete("Legacy implementation for parsing QR codes. Please use ParseOfficeRegistrationQr() instead.")]
        RegistratieVestigingQrModel ParseToRegistratieVestigingQr(string rawData);
    }
}
