/*
 * Expected-activity option listed by GetKycConfigResponse; its hashed id is what
 * SetKycConfigRequest sends back.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class ExpectedActivityModel : IExpectedActivity
    {
        public string HashedId { get; set; }
        public string Description { get; set; }
        public string Explanation { get; set; }
    }
}
