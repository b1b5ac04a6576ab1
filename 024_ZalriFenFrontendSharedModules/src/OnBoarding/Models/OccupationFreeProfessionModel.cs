/*
 * Free-profession option; its hashed id goes into SetKycConfigRequest.HashedIdFreeProfession when
 * the chosen occupation requires one.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class OccupationFreeProfessionModel : IOccupationFreeProfession
    {
        public string HashedId { get; set; }
        public string Description { get; set; }
    }
}
