namespace CYVETO.Api.PublicInterface.Models.Enums
{
    /// <summary>
    /// The water company a request or record belongs to. Sent on the wire as its number.
    /// </summary>
    public enum Company
    {
        Unknown,
        CYVETO,
        CAM,
        MK,
        VelviRia
    }

    /// <summary>
    /// How often a payment plan collects. Query strings carry it by name. OnDemand is paying in
    /// full when billed.
    /// </summary>
    public enum Frequency
    {
        Unknown,
        Daily,
        Weekly,
        Fortnightly,
        Monthly,
        Quarterly,
        HalfYearly,
        Annually,
        Instalments,
        OnDemand
    }

    public enum PlanType
    {
        Immediate,
        Planned
    }

    /// <summary>
    /// A Direct Debit is paid from a bank account: DirectDebit is another name for BankAccount.
    /// </summary>
    public enum AvailablePlanPaymentType
    {
        BankAccount,
        Card,
        Cheque,
        DirectDebit = BankAccount
    }

    /// <summary>
    /// How a payment was made; no member is named by the callers, the number is kept as sent.
    /// </summary>
    public enum PaymentType
    {
    }

    public enum ContactType
    {
        Phone
    }

    /// <summary>
    /// The stages of a password reset in order. The first stage, asking for the link, is the
    /// default value (0) that ResetPasswordLinkRequest carries.
    /// </summary>
    public enum ResetPasswordStage
    {
        ValidateToken = 1,
        ResetPassword = 2
    }

    public enum ServiceOutageType
    {
        Auto,
        Manual,
        Notification
    }

    /// <summary>
    /// How likely an incident affects the customer; no member is named by the callers.
    /// </summary>
    public enum IncidentImpactProbability
    {
    }

    /// <summary>
    /// Codes the API sends by name in the "error" field of an ApiHttpError.
    /// </summary>
    public enum ApiHttpErrorCodes
    {
        PasswordMustBeDifferentFromPrevious,
        RegisterAlreadyComplete,
        RegisterDetailsNotMatch
    }
}
