/*
 * This is the start step of enabling biometric authentication. It sends the required installation
 * file as a string and byte-array tuple, and whether biometric authentication is available.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Biometric
{
    public class EnableBiometricAuthenticationSignStartRequest : RequestBase
    {
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }

        public bool BiometricAuthenticationAvailable { get; set; }
    }
}
