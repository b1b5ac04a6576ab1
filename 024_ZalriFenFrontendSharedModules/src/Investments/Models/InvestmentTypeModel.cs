/*
 * An investment type as a numeric id plus a description, built on ModelBase.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Models
{
    public class InvestmentTypeModel : ModelBase
    {
        public int TypeId { get; set; }

        public string Description { get; set; }
    }
}
