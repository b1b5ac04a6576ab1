namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    /// <summary>
    /// One country offered for selection.
    /// </summary>
    public class CountryInfoModel
    {
        /// <summary>
        /// The ISO2 code for the country
        /// </summary>
        public string Iso { get; set; }

        public string Name { get; set; }
    }
}
