/*
 * Income scope option; its hashed id fills the single SetKycConfigRequest.HashedIdIncomeScope.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class IncomeScopeModel : IIncomeScope
    {
        public string HashedId { get; set; }
        public string Description { get; set; }
    }
}
