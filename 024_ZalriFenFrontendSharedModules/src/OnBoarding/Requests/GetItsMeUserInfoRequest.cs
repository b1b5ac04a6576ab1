/*
 * Asks for the identity user info that belongs to the given reference id.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    public class GetItsMeUserInfoRequest : RequestBase
    {
        public string ItsMeReferenceId { get; set; }
    }
}
