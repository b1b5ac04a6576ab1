/*
 * Income source option; several hashed ids can go into SetKycConfigRequest.HashedIdsIncomeSources.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class IncomeSourceModel : IIncomeSource
    {
        public string HashedId { get; set; }
        public string Description { get; set; }
    }
}
