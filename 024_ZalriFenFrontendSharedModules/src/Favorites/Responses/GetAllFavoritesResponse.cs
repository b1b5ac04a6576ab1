/*
 * Returns favorite bank accounts, cards, investments and investment portfolios as separate lists,
 * with a result code, a message and a flag saying whether choosing a favorite payment card is
 * enabled; portfolios have no matching flag in GetAllFavoritesRequest.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Responses
{
    public class GetAllFavoritesResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }

        public List<BankAccountModel> FavoriteBankAccounts { get; set; }

        public List<CardInfoModel> FavoriteCards { get; set; }

        public List<InvestmentInfoModel> FavoriteInvestments { get; set; }

        public List<PortfolioInfoModel> FavoriteInvestmentPortfolios { get; set; }

        public bool IsFavoritePaymentCardSelectionEnabled { get; set; }
    }
}
