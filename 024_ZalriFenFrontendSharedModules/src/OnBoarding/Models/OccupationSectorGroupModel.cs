/*
 * Grouping node for sectors: it has no hashed id of its own and nests further IOccupationSector
 * items, which may themselves be groups.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class OccupationSectorGroupModel : IOccupationSector
    {
        public string Description { get; set; }
        public List<IOccupationSector> Sectors { get; set; }
    }
}
