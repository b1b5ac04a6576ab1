namespace ZalriFen.Frontend.Shared.Modules.Authentication.Enums
{
    /// <summary>
    /// De enumeratie van verschillende mobiele schermen die een
    /// authenticatie actie vereisen met verschillende resulterende
    /// schermen.
    /// </summary>
    public enum AuthenticationScreen
    {
        /// <summary>
        /// Na het aanmaken van een gebruiker moet het inlogscherm getoond worden
        /// </summary>
        Login,

        /// <summary>
        /// Buildkaart, Overzicht transacties; 
        /// </summary>
        BatchSign,

        /// <summary>
        /// Vartransacties bij account overzicht;
        /// </summary>
        UitgesteldeBewegingenSchrappen,

        /// <summary>
        /// Instellingen; Biometrische authenticatie;z
        /// </summary>
        SettingsEnableBiometricAuthentication,

        /// <summary>
        /// Instellingen; Pincode wijzigen;
        /// </summary>
        SettingsChangePassword,

        /// <summary>
        /// Modificatie debetkaart limiet;
        /// </summary>
        DebetKaartLimietenWijzigen,

        /// <summary>
        /// Nieuwe bankrekening aanvraag overzicht;
        /// </summary>
        RekeningAanvraagIndienen,

        /// <summary>
        /// Xs2a Transactieverificatie;
        /// <example>Indien bankbewerking was aangevraagd via een applicatie door middel van een de ontsluiting als beheerd door SELVEZO.</example>
        /// </summary>
        Xs2aTransactieOndertekenen,

        /// <summary>
        /// Payconiq rekening activatie;
        /// </summary>
        PayconiqRekeningEnrollment,

        /// <summary>
        /// Prioritair overschrijving verificatie;
        /// </summary>
        InstantPayment,

        /// <summary>
        /// Scanwork Ondertekening Overschrijvingsformulier;
        /// </summary>
        DocumentOndertekenen,

        /// <summary>
        /// Verificatie van een verrichtingsbestand;
        /// </summary>
        VerrichtingsbestandenHandtekenen,

        /// <summary>
        /// Verificatie van een set;
        /// </summary>
        SetsHandtekenen,

        /// <summary>
        /// Creatie van een bestendige opdracht;
        /// </summary>
        BestendigeOpdrachtCreatie,

        /// <summary>
        /// Modificatie van een bestendige opdracht;
        /// </summary>
        BestendigeOpdrachtWijzigen,
        /// <summary>
        /// Deletion of a recurring order.
        /// </summary>
        BestendigeOpdrachtVerwijderen,

        /// <summary>
        /// Xs2a Account ontsluiting op basis van bestemmingsgeldige overdracht. Nog niet gebruikt op mobiel;
        /// </summary>
        Xs2aAisOndertekenen,

        /// <summary>
        /// Xs2a Betalingsinitiatie op basis van bestemmingsgeldige overdracht. Nog niet gebruikt op mobiel;
        /// </summary>
        Xs2aPisOndertekenen,

        /// <summary>
        /// XS2A PIS Cancel method; // Must not be used on mobile yet
        /// </summary>
        Xs2aPisCancelOndertekenen,

        /// <summary>
        /// Xs2a Funds op basis van bestemmingsgeldige overdracht. Nog niet gebruikt op mobiel.
        /// </summary>
        Xs2aPiisOndertekenen,

        /// <summary>
        /// XS2A - Creatie Begunstigde
        /// </summary>
        BegunstigdeHandtekenen,

        /// <summary>
        /// Wijzigen domiciliering
        /// </summary>
        DomicilieringWijzigen,

        /// <summary>
        /// Batch signing created directly in the app
        /// </summary>
        BetalingsbestandenHandtekenen,

        /// <summary>
        /// Kaart nieuwe kaart aanvragen
        /// </summary>
        NieuweKaartAanvraagIndienen,

        /// <summary>
        /// Kaart hernieuwing aanvragen
        /// </summary>
        HernieuwingKaartAanvraagIndienen,

        /// <summary>
        /// Kaart pin opnieuw opvragen
        /// </summary>
        KaartPinAanvraagIndienen,

        /// <summary>
        /// Verhogen limieten Kredietkaart
        /// </summary>
        KredietKaartLimietenWijzigen,

        /// <summary>
        /// Aanvraag bankoverstap naar SELVEZO
        /// </summary>
        BankOverstapNaarSelvezoAanvragen,

        /// <summary>
        /// Verhogen van het fiscaal plafond van de klant
        /// </summary>
        FiscaalPlafondVerhogen,

        /// <summary>
        /// Mobiel betalen
        /// </summary>
        MobilePayment,
        /// <summary>
        /// Itsme limiet overstijgen, bv bij mobiel betalen
        /// </summary>
        MobilePaymentBedragOverschreden,
        /// <summary>
        /// Itsme autorisatie bij mobiel betalen
        /// </summary>
        MobilePaymentSaldoWeergeven,
        /// <summary>
        /// Wijzig daglimiet
        /// </summary>
        WijzigenDaglimiet,
        /// <summary>
        /// Wijzig instant payment transactielimiet
        /// </summary>
        WijzigenInstantPaymentTransactieLimiet,
        /// <summary>
        /// Wijzig togglestate tav instant payment transactielimiet
        /// </summary>
        ToggleInstantPaymentTransacties

    }
}
