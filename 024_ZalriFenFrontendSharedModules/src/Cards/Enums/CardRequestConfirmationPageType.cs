/*
 * Confirmation page variants for card requests, pairing new, renew or block with ToOffice or
 * ToCustomer.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum CardRequestConfirmationPageType
    {
        NewToOffice,
        NewToCustomer,
        NoRiskRenewToOffice,
        NoRiskRenewToCustomer,
        WithRiskBlockAndNewToOffice,
        WithRiskBlockAndNewToCustomer,
        WithRiskBlock
    }
}
