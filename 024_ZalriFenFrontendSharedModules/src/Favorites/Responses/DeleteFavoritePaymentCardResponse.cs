/*
 * Answer to removing the favorite payment card; all its fields come from ResponseWithMessageBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Responses
{
    public class DeleteFavoritePaymentCardResponse : ResponseWithMessageBase<GeneralResultCode>
    {
    }
}
