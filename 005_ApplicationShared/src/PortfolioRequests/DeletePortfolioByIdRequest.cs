/*
 * Request that names the portfolio to delete, through the id passed to BaseByIdRequest.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.PortfolioRequests
{
    public class DeletePortfolioByIdRequest : BaseByIdRequest
    {
        public DeletePortfolioByIdRequest()
        {
        }

        public DeletePortfolioByIdRequest(string id) : base(id)
        {
        }
    }
}
