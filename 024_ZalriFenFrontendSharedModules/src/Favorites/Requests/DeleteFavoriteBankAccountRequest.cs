/*
 * Names, by account number, the bank account to remove from favorites.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class DeleteFavoriteBankAccountRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
