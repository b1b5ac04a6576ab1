/*
 * Empty request to remove the favorite payment card; it sends no identifier.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class DeleteFavoritePaymentCardRequest : RequestBase
    {
    }
}
