/*
 * Outcomes of beneficiary verification: service failures first, then input validation errors, then
 * Vop results. Unknown is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums
{
    public enum BeneficiaryVerificationStatus
    {
        /// <summary>
        /// Values are implicit, so inserting or reordering members changes the number of every
        /// later member.
        /// </summary>
        Unknown,
        ServiceTimeout,
        ServiceMaintenance,
        ServiceUnavailable,
        ValidationErrorNameEmpty,
        ValidationErrorNameTooLong,
        ValidationErrorNameInvalidCharacters,
        ValidationErrorBankAccountNumberEmpty,
        ValidationErrorBankAccountNumberInvalid,
        VopMatch,
        VopCloseMatchWithNameSuggestion,
        VopCloseMatchWithoutNameSuggestion,
        /// <summary>
        /// These three no-match names mirror NaturalPerson, Organisation and Unknown in
        /// BeneficiaryVerificationAccountHolderType.
        /// </summary>
        VopNoMatchNaturalPerson,
        VopNoMatchOrganisation,
        VopNoMatchAccountTypeUnknown,
        VopNameTooShort,
        VopBankNotFound,
        VopAccountHolderOptedOut,
        VopNoApplicablePartyInactive,
        VopNoApplicablePartyNotFound,
        VopNoApplicablePartyIdNotSupported,
        VopNoApplicableParty
    }
}
