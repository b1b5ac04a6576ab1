/*
 * Grouping node in the occupation tree: it has a description but no hashed id, and nests further
 * groups or leaves.
 */
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class OccupationGroupModel : IOccupation
    {
        public string Description { get; set; }
        public List<IOccupation> Occupations { get; set; }
    }
}
