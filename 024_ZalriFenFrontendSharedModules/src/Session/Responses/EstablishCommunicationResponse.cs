/*
 * Answers the request that sets up communication, returning the endpoint's key bytes with a
 * general result code.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Session.Responses
{
    public class EstablishCommunicationResponse : ResponseBase<GeneralResultCode>
    {
        public byte[] EndpointKey { get; set; }
    }
}
