/*
 * Names, by account number, the bank account to add to favorites.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class AddFavoriteBankAccountRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
