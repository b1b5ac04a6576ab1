namespace ZalriFen.Frontend.Shared.Modules.Authentication.Enums
{
    /// <summary>
    /// Which help page to show during a UCR signing.
    /// </summary>
    public enum MobileUcrHelpPage
    {
        /// <summary>
        /// Help page used when no specific page applies.
        /// </summary>
        Generic,
        /// <summary>
        /// Beneficiary signing
        /// </summary>
        SignBegunstigde,
        /// <summary>
        /// Overschrijving Doorvoren
        /// </summary>
        SignOverschrijving,
        /// <summary>
        /// Batch overschrijvingen doorvoeren, Buildeddocument ondertekenen
        /// </summary>
        SignBatchOverschrijvingen
    }
}
