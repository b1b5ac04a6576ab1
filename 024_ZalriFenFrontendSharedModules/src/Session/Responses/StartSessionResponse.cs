/*
 * Answers a session start with a session id, public key bytes and certificate files keyed by
 * string.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Session.Responses
{
    public class StartSessionResponse : ResponseBase<GeneralResultCode>
    {
        public StartSessionResponse()
        {
            // Creating the dictionary here lets callers add or read entries on a new response
            // without first checking for null.
            CertificateFiles = new Dictionary<string, byte[]>();
        }

        public string SessionId { get; set; }
        public byte[] PublicKey { get; set; }
        public Dictionary<string, byte[]> CertificateFiles { get; set; }
    }
}
