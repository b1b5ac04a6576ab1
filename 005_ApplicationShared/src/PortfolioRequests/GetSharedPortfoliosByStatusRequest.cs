/*
 * Request for shared portfolios, filtered by the IsPending flag inherited from
 * BaseByStatusRequest. The flag is set through the property.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.PortfolioRequests
{
    public class GetSharedPortfoliosByStatusRequest : BaseByStatusRequest
    {
        public GetSharedPortfoliosByStatusRequest()
        {
        }

        public GetSharedPortfoliosByStatusRequest(bool isPending)
        {
            IsPending = isPending;
        }
    }
}
