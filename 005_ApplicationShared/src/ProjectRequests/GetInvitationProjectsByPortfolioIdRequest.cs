/*
 * Request that carries the portfolio id whose invitation projects are listed. It derives from
 * neither the id base nor the status base.
 */
namespace Application.Shared.ProjectRequests
{
    public class GetInvitationProjectsByPortfolioIdRequest
    {
        public string PortfolioId { get; set; }

        public GetInvitationProjectsByPortfolioIdRequest()
        {
        }

        public GetInvitationProjectsByPortfolioIdRequest(string portfolioId)
        {
            PortfolioId = portfolioId;
        }
    }
}
