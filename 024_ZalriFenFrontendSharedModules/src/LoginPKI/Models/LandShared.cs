/*
 * A land entry with an Iso code string and a Naam.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class LandShared : ModelBase
    {
        public string Iso { get; set; }
        public string Naam { get; set; }
    }
}
