namespace ZalriFen.Frontend.Shared.Modules.Authentication.Models
{
    /// <summary>
    /// One UCR challenge as shown to the user.
    /// </summary>
    public class MobileDisplayableChallengeModel
    {
        /// <summary>
        /// The text the user reads or copies into the card reader.
        /// </summary>
        public string DisplayValue { get; set; }

        /// <summary>
        /// Informational value, might be empty or null
        /// </summary>
        public string InfoMessage { get; set; }
    }
}
