/*
 * Request to update the project whose id goes to BaseByIdRequest. It sets the project's name and
 * the portfolio it belongs to.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.ProjectRequests
{
    public class UpdateProjectRequest : BaseByIdRequest
    {
        public string Name { get; set; }
        public string PortfolioId { get; set; }

        public UpdateProjectRequest()
        {
        }

        public UpdateProjectRequest(string id, string name, string portfolioId) : base(id)
        {
            Name = name;
            PortfolioId = portfolioId;
        }
    }
}
