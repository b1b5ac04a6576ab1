/*
 * Declares reading the favorites collection and adding or removing favorite bank accounts, cards
 * and investments, each reported as a bool. The collection can also be saved back to store its
 * order.
 */
using MobileApp.Shared.Models.Favorites;

namespace MobileApp.Shared.Services;

public interface IFavoritesService
{
    /// <summary>
    /// All three include flags default to true, so a call with no arguments asks for every kind of
    /// favorite.
    /// </summary>
    Task<FavoritesCollection> GetFavorites(bool includeBankAccounts = true, bool includeCards = true, bool includeInvestments = true);
    
    Task<bool> AddFavoriteBankAccount(string bankAccountNumber);

    Task<bool> AddFavoriteCard(string pan);

    Task<bool> AddFavoriteInvestment(string hashedId);

    Task<bool> DeleteFavoriteBankAccount(string bankAccountNumber);

    Task<bool> DeleteFavoriteCard(string pan);

    Task<bool> DeleteFavoriteInvestment(string hashedId);

    Task<bool> SaveFavoritesOrder(FavoritesCollection favorites);
}
