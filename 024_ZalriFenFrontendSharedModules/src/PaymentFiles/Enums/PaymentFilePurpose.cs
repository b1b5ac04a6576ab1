using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    /// <summary>
    /// Purpose code of a payment file; all but the last member copy to both the file and the file
    /// info targets.
    /// </summary>
    public enum PaymentFilePurpose
    {
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        None,

        /// <summary>
        /// Liquiditeitenverplaatsing tussen eigen rekeningen
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        CashManagementTransfer,

        /// <summary>
        /// Betaling kredietkaart
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        CreditCardPayment,

        /// <summary>
        /// Afwikkeling effectenhandel
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        TradeSettlementPayment,

        /// <summary>
        /// Betaling debetkaart
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        DebitCardPayment,

        /// <summary>
        /// Dividend
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        Divident,

        /// <summary>
        /// ewallet
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        Epayment,

        /// <summary>
        /// Overheidsuitgave
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        GovernmentPayment,

        /// <summary>
        /// Afdekking effecten
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        Hedging,

        /// <summary>
        /// Onherroepelijke betaling kredietkaart
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        IrrevocableCreditCardPayment,

        /// <summary>
        /// Onherroepelijke betaling debetkaart
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        IrrevocableDebitCardPayment,

        /// <summary>
        /// Betaling tussen bedrijfsonderdelen
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        IntraCompanyPayment,

        /// <summary>
        /// Rente/intrest
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        Intrest,

        /// <summary>
        /// Lening
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        Loan,

        /// <summary>
        /// Pensioenbetaling
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        PensionPayment,

        /// <summary>
        /// Salaris
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        SalaryPayment,

        /// <summary>
        /// Effecten/effectenbeheer
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        Securities,

        /// <summary>
        /// Uitkering sociaal verzekeringsstelsel
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        SocialSecurityBenefit,

        /// <summary>
        /// Betaling leverancier
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        SupplierPayment,

        /// <summary>
        /// Belastingbetaling
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        TaxPayment,

        /// <summary>
        /// Handel
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        Trade,

        /// <summary>
        /// Schatkistverrekening
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        TreasuryPayment,

        /// <summary>
        /// BTW
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        ValueAddedTaxPayment,

        /// <summary>
        /// Inhouding
        /// </summary>
        [CopyTo("PaymentFilePurpose"), CopyTo("PaymentFileInfoPurpose")]
        WithHolding,

        /// <summary>
        /// Unknown is last and has no CopyTo mark, so it is not copied to either target.
        /// </summary>
        Unknown
    }
}
