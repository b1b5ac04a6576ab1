/*
 * Outcome of creating a registration session: a general result code with its message, plus Url,
 * ReferenceId and UrlRedirectSelvezo strings.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Responses
{
    public class CreateItsMeSessionRegistrationResponse : ResponseWithMessageBase<GeneralResultCode>
    {
        public string Url { get; set; }
        public string ReferenceId { get; set; }
        public string UrlRedirectSelvezo { get; set; }
    }
}
