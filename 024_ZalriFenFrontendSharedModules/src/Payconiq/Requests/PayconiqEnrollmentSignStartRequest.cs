/*
 * Starting step of enrollment signing: the account number, a challenge computed on the client,
 * biometric availability, and a tuple pairing a string with file bytes.
 */
using System;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Payconiq.Requests
{
    public class PayconiqEnrollmentSignStartRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
        public string ClientCalculatedChallenge { get; set; }

        public bool BiometricAuthenticationAvailable { get; set; }
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
    }
}
