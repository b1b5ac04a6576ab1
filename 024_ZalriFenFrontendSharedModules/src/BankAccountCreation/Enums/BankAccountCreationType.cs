namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums
{
    /// <summary>
    /// Lijst van bankrekening creatie types
    /// MUST BE IN SYNC WITH BACKEND.
    /// </summary>
    public enum BankAccountCreationType
    {
        /// <summary>
        /// No type; explicit numbers must keep matching the backend.
        /// </summary>
        None = 0,
        AanvraagGirorekeningOp1Persoon = 1,
        AanvraagGirorekeningOp2Personen = 2,
        AanvraagESpaarrekeningOp1Persoon = 3,
        AanvraagESpaarrekeningOp2Personen = 4,
        AanvraagSpaarPlusOp1Persoon = 5,
        AanvraagSpaarPlusOp2Personen = 6,
        AanvraagRentespaarOp1Persoon = 7,
        AanvraagRentespaarOp2Personen = 8,
        AanvraagEffectenRekeningOp1Persoon = 9,
        AanvraagEffectenRekeningOp2Personen = 10,
        AanvraagAccentPensionFund = 11,
        AanvraagRubriekRekeningVoorNotarissen = 12,
        AanvraagGiroPlusrekeningOp1Persoon = 13,
        AanvraagYouCountZichtrekeningOp1Persoon = 14,
        AanvraagYouCountSpaarrekeningOp1Persoon = 15,
        AanvraagRitmeSpaarrekeningOp1Persoon = 16,
        AanvraagRitmeSpaarrekeningOp2Personen = 17
        // Ter info werden de oude types niet uitgeserialiseerd bij de backend
        // Dit aangezien dit achterhaald zijn, indien deze toch nodig ze toevoegen
    }
}
