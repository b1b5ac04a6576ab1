/*
 * Request for the caller's own projects in one portfolio, filtered by the pending flag that the
 * constructor passes to BaseByStatusRequest.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.ProjectRequests
{
    public class GetPersonalProjectsByPortfolioIdAndStatusRequest : BaseByStatusRequest
    {
        public string PortfolioId { get; set; }


        public GetPersonalProjectsByPortfolioIdAndStatusRequest()
        {
        }

        public GetPersonalProjectsByPortfolioIdAndStatusRequest(string portfolioId, bool isPending) : base(isPending)
        {
            PortfolioId = portfolioId;
        }
    }
}
