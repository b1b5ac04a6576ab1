/*
 * Request for shared projects within one portfolio, filtered by the pending flag that the
 * constructor forwards to BaseByStatusRequest.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.ProjectRequests
{
    public class GetSharedProjectsByPortfolioIdAndStatusRequest : BaseByStatusRequest
    {
        public string PortfolioId { get; set; }


        public GetSharedProjectsByPortfolioIdAndStatusRequest()
        {
        }

        public GetSharedProjectsByPortfolioIdAndStatusRequest(string portfolioId, bool isPending) : base(isPending)
        {
            PortfolioId = portfolioId;
        }
    }
}
