/*
 * Request for the caller's own portfolios, filtered by the IsPending flag inherited from
 * BaseByStatusRequest. The flag is set through the property.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.PortfolioRequests
{
    public class GetPersonalPortfoliosByStatusRequest : BaseByStatusRequest
    {
        public GetPersonalPortfoliosByStatusRequest()
        {
        }

        public GetPersonalPortfoliosByStatusRequest(bool isPending)
        {
            IsPending = isPending;
        }
    }
}
