/*
 * Selectable sector whose hashed id goes into SetKycConfigRequest.HashedIdSector.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class OccupationSectorModel : IOccupationSector
    {
        public string HashedId { get; set; }
        public string Description { get; set; }
    }
}
