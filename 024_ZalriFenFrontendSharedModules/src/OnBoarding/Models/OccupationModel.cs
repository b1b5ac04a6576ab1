/*
 * Selectable occupation; its three flags say whether a sector, a free profession or a company
 * number must also be supplied.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class OccupationModel : IOccupation
    {
        public string HashedId { get; set; }
        public string Description { get; set; }
        public bool IsSectorRequired { get; set; }
        public bool IsFreeProfessionRequired { get; set; }
        public bool IsCompanyNumberRequired { get; set; }
    }
}
