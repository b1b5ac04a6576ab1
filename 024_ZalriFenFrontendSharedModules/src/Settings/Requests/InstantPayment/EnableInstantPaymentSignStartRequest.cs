/*
 * This is the start step of enabling instant payment. It sends the required installation file as a
 * string and byte-array tuple, and whether biometric authentication is available.
 */
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class EnableInstantPaymentSignStartRequest : RequestBase
    {
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }

        public bool BiometricAuthenticationAvailable { get; set; }
    }
}
