using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace MobileApp.Shared.Models.Favorites;

/// <summary>
/// The user's favourite products, each list in the order the user gave them.
/// </summary>
public class FavoritesCollection
{
    public List<BankAccountModel> BankAccounts { get; set; } = [];

    public List<CardInfoModel> Cards { get; set; } = [];

    public List<InvestmentInfoModel> Investments { get; set; } = [];

    public List<PortfolioInfoModel> InvestmentPortfolios { get; set; } = [];

    public bool IsFavoritePaymentCardSelectionEnabled { get; set; }
}
