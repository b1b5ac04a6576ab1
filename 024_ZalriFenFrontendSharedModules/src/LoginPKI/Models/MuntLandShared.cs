using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    /// <summary>
    /// One currency-country pair with its IBAN length and transfer options.
    /// </summary>
    public class MuntLandShared : ModelBase
    {
        public bool SepaOverschrijving { get; set; }
        public bool EuropeseOverschrijving { get; set; }
        public int LengteIban { get; set; }
        /// De ISO-codes van de munt.
        public string MuntIso { get; set; }
        /// Het land gekoppeld aan deze tabel.
        public LandShared Land { get; set; }
    }
}
