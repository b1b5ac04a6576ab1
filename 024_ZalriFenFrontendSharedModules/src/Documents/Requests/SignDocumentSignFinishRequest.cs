/*
 * Finishing step of signing a document: the signature and the authentication method; unlike the
 * direct debit version, Signature has no Required attribute.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Requests
{
    public class SignDocumentSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }

        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
