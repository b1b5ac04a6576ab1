/*
 * Wraps the favourites controller. GetFavorites reads the chosen kinds of favourite into a
 * FavoritesCollection. The add and delete calls each change one favourite, named by account
 * number, card number or hashed id, and report the outcome as a bool. SaveFavoritesOrder sends
 * back the order of a collection's lists. Every bool here is true only for a Success result code,
 * so a null response gives false.
 */
using MobileApp.Shared.Models.Favorites;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Favorites.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Favorites.Requests;

namespace MobileApp.Shared.Services;

/// <summary>
/// The products the user put on the overview (accounts, cards, investments) and their order.
/// </summary>
public class FavoritesService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IFavoritesController favoritesController) : BaseService(platform, logHandler, installationProcessor, securityApi), IFavoritesService
{
    /// <summary>
    /// The favourites asked for; a failed call gives an empty collection.
    /// </summary>
    public async Task<FavoritesCollection> GetFavorites(bool includeBankAccounts = true, bool includeCards = true, bool includeInvestments = true)
    {
        // Each flag chooses whether that kind of favourite is requested. Whatever the server
        // leaves null is turned into an empty list below.
        var response = await favoritesController.GetAllFavorites(new GetAllFavoritesRequest
        {
            GetFavoriteBankAccounts = includeBankAccounts,
            GetFavoriteCards = includeCards,
            GetFavoriteInvestments = includeInvestments
        });

        // A null response also lands here, because its result code reads as null.
        if (response?.ResultCode != GeneralResultCode.Success)
        {
            return new FavoritesCollection();
        }

        return new FavoritesCollection
        {
            BankAccounts = response.FavoriteBankAccounts ?? [],
            Cards = response.FavoriteCards ?? [],
            Investments = response.FavoriteInvestments ?? [],
            InvestmentPortfolios = response.FavoriteInvestmentPortfolios ?? [],
            IsFavoritePaymentCardSelectionEnabled = response.IsFavoritePaymentCardSelectionEnabled
        };
    }

    public async Task<bool> AddFavoriteBankAccount(string bankAccountNumber)
    {
        // The response itself is not kept; only the comparison with Success is returned.
        return (await favoritesController.AddFavoriteBankAccount(new AddFavoriteBankAccountRequest { BankAccountNumber = bankAccountNumber }))?.ResultCode == GeneralResultCode.Success;
    }

    public async Task<bool> AddFavoriteCard(string pan)
    {
        return (await favoritesController.AddFavoriteCard(new AddFavoriteCardRequest { Pan = pan }))?.ResultCode == GeneralResultCode.Success;
    }

    public async Task<bool> AddFavoriteInvestment(string hashedId)
    {
        return (await favoritesController.AddFavoriteInvestment(new AddFavoriteInvestmentRequest { HashedId = hashedId }))?.ResultCode == GeneralResultCode.Success;
    }

    public async Task<bool> DeleteFavoriteBankAccount(string bankAccountNumber)
    {
        return (await favoritesController.DeleteFavoriteBankAccount(new DeleteFavoriteBankAccountRequest { BankAccountNumber = bankAccountNumber }))?.ResultCode == GeneralResultCode.Success;
    }

    public async Task<bool> DeleteFavoriteCard(string pan)
    {
        return (await favoritesController.DeleteFavoriteCard(new DeleteFavoriteCardRequest { Pan = pan }))?.ResultCode == GeneralResultCode.Success;
    }

    public async Task<bool> DeleteFavoriteInvestment(string hashedId)
    {
        return (await favoritesController.DeleteFavoriteInvestment(new DeleteFavoriteInvestmentRequest { HashedId = hashedId }))?.ResultCode == GeneralResultCode.Success;
    }

    public async Task<bool> SaveFavoritesOrder(FavoritesCollection favorites)
    {
        // Each list is sent in its current order. Example: cards A then B give CardPanNumbers
        // [A.Pan, B.Pan]. Portfolios and the card-selection flag are not sent. The lists are read
        // without null checks, and the ones GetFavorites fills on success are never null.
        var response = await favoritesController.ModifyFavoritesOrder(new ModifyFavoritesOrderRequest
        {
            BankAccountNumbers = favorites.BankAccounts.Select(account => account.BankAccountNumberIban).ToList(),
            CardPanNumbers = favorites.Cards.Select(card => card.Pan).ToList(),
            Investments = favorites.Investments.Select(investment => investment.HashedId).ToList()
        });

        return response?.ResultCode == GeneralResultCode.Success;
    }
}
