/*
 * Two requests: one opens a session with a flag for direct deep-link support, the other asks for
 * registration info by a reference id.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Requests
{
    public class CreateItsMeSessionRegistrationRequest : RequestBase
    {
        public bool IsDirectDeepLinkSupported { get; set; }
    }

    public class GetItsmeRegistrationInfoRequest : RequestBase
    {
        public string ItsMeReferenceId { get; set; }
    }
}
