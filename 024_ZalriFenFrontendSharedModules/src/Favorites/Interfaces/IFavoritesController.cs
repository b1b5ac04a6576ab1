/*
 * Declares the asynchronous favorites contract, extending IController. Each member takes one
 * request object and returns a Task of its paired response type, so callers await every operation.
 * Bank accounts, cards and investments each get an add member and a delete member. Payment cards
 * instead get a set member and a delete member.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Favorites.Requests;
using ZalriFen.Frontend.Shared.Modules.Favorites.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Interfaces
{
    public interface IFavoritesController : IController
    {
        Task<GetAllFavoritesResponse> GetAllFavorites(GetAllFavoritesRequest request);
        Task<ModifyFavoritesOrderResponse> ModifyFavoritesOrder(ModifyFavoritesOrderRequest request);
        Task<AddFavoriteBankAccountResponse> AddFavoriteBankAccount(AddFavoriteBankAccountRequest request);
        Task<AddFavoriteCardResponse> AddFavoriteCard( AddFavoriteCardRequest  request);
        Task<AddFavoriteInvestmentResponse> AddFavoriteInvestment( AddFavoriteInvestmentRequest  request);
        Task<DeleteFavoriteBankAccountResponse> DeleteFavoriteBankAccount(DeleteFavoriteBankAccountRequest request);
        Task<DeleteFavoriteCardResponse> DeleteFavoriteCard(DeleteFavoriteCardRequest request);
        Task<DeleteFavoriteInvestmentResponse> DeleteFavoriteInvestment(DeleteFavoriteInvestmentRequest request);
        /// <summary>
        /// Payment cards have a set member here rather than an add member, unlike the other three
        /// kinds of favorite.
        /// </summary>
        Task<SetFavoritePaymentCardResponse> SetFavoritePaymentCard(SetFavoritePaymentCardRequest request);
        Task<DeleteFavoritePaymentCardResponse> DeleteFavoritePaymentCard(DeleteFavoritePaymentCardRequest request);
    }
}
