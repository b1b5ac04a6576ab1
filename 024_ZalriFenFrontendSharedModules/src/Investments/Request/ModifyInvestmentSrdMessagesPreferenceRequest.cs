/*
 * Request switching the Srd2 message preference on or off for one HashedId.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Request
{
    public class ModifyInvestmentSrdMessagesPreferenceRequest : RequestBase
    {
        public string HashedId { get; set; }
        public bool IsSrd2MessageEnabled { get; set; }
    }
}
