/*
 * Client-side implementation of the favorites contract that routes each IFavoritesController
 * operation through the inherited PostAsync helper. Every method passes its request straight
 * through with a lambda that selects the same-named IFavoritesController member, and returns the
 * typed response task unchanged. No method awaits, inspects or alters the data.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Favorites.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Favorites.Requests;
using ZalriFen.Frontend.Shared.Modules.Favorites.Responses;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// IFavoritesController is both the base class type argument and an implemented interface, so the
/// selector lambdas below pick members of the same contract this class fulfils.
/// </summary>
class FavoritesController : ClientControllerBase< IFavoritesController>, IFavoritesController
{
    /// <summary>
    /// The client goes only to the base constructor; this class declares no fields of its own.
    /// </summary>
    public FavoritesController(IWebApiClient webApiClient) : base(webApiClient)
    {

    }

    /// <summary>
    /// Each wrapper names both type arguments explicitly, matching the request and response types
    /// of the selected member.
    /// </summary>
    public Task<GetAllFavoritesResponse> GetAllFavorites(GetAllFavoritesRequest request)
        => PostAsync<GetAllFavoritesRequest, GetAllFavoritesResponse>(x => x.GetAllFavorites, request);

    public Task<ModifyFavoritesOrderResponse> ModifyFavoritesOrder(ModifyFavoritesOrderRequest request)
        => PostAsync<ModifyFavoritesOrderRequest, ModifyFavoritesOrderResponse>(x => x.ModifyFavoritesOrder, request);

    public Task<AddFavoriteBankAccountResponse> AddFavoriteBankAccount(AddFavoriteBankAccountRequest request)
        => PostAsync<AddFavoriteBankAccountRequest, AddFavoriteBankAccountResponse>(x => x.AddFavoriteBankAccount, request);

    public Task<AddFavoriteCardResponse> AddFavoriteCard(AddFavoriteCardRequest request)
        => PostAsync<AddFavoriteCardRequest, AddFavoriteCardResponse>(x => x.AddFavoriteCard, request);

    public Task<AddFavoriteInvestmentResponse> AddFavoriteInvestment(AddFavoriteInvestmentRequest request)
        => PostAsync<AddFavoriteInvestmentRequest, AddFavoriteInvestmentResponse>(x => x.AddFavoriteInvestment, request);

    public Task<DeleteFavoriteBankAccountResponse> DeleteFavoriteBankAccount(DeleteFavoriteBankAccountRequest request)
        => PostAsync<DeleteFavoriteBankAccountRequest, DeleteFavoriteBankAccountResponse>(x => x.DeleteFavoriteBankAccount, request);

    public Task<DeleteFavoriteCardResponse> DeleteFavoriteCard(DeleteFavoriteCardRequest request)
        => PostAsync<DeleteFavoriteCardRequest, DeleteFavoriteCardResponse>(x => x.DeleteFavoriteCard, request);

    public Task<DeleteFavoriteInvestmentResponse> DeleteFavoriteInvestment(DeleteFavoriteInvestmentRequest request)
        => PostAsync<DeleteFavoriteInvestmentRequest, DeleteFavoriteInvestmentResponse>(x => x.DeleteFavoriteInvestment, request);

    /// <summary>
    /// Payment card settings use their own pair of operations, separate from the AddFavoriteCard
    /// and DeleteFavoriteCard calls above.
    /// </summary>
    public Task<SetFavoritePaymentCardResponse> SetFavoritePaymentCard(SetFavoritePaymentCardRequest request)
        => PostAsync<SetFavoritePaymentCardRequest, SetFavoritePaymentCardResponse>(x => x.SetFavoritePaymentCard, request);

    public Task<DeleteFavoritePaymentCardResponse> DeleteFavoritePaymentCard(DeleteFavoritePaymentCardRequest request)
        => PostAsync<DeleteFavoritePaymentCardRequest, DeleteFavoritePaymentCardResponse>(x => x.DeleteFavoritePaymentCard, request);
}
