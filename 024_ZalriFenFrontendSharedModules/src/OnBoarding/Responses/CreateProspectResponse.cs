/*
 * Returns a CreateProspectResultCode with a message, plus the new prospect's hashed id for later
 * status polling.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses
{
    public class CreateProspectResponse : ResponseWithMessageBase<CreateProspectResultCode>
    {
        public string HashedId { get; set; }
    }
}
