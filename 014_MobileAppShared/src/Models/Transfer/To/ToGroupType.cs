/*
 * Four transfer target group kinds, valued 0 to 3 in order.
 */
namespace MobileApp.Shared.Models.Transfer.To
{
    public enum ToGroupType
    {
        Accounts, Beneficiaries, SearchResults, NewBeneficiary
    }
}
