/*
 * Request that carries a single flag for whether fingerprint use is enabled.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Requests
{
    public class ConfirmRegistrationRequest : RequestBase
    {
        public bool IsFingerPrintEnabled { get; set; }
    }
}
