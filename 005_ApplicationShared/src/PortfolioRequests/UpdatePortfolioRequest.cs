/*
 * Request to rename the portfolio whose id goes to BaseByIdRequest. It carries only the new name.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.PortfolioRequests
{
    public class UpdatePortfolioRequest : BaseByIdRequest
    {
        public string Name { get; set; }


        public UpdatePortfolioRequest()
        {
        }

        public UpdatePortfolioRequest(string id, string name) : base(id)
        {
            Name = name;
        }
    }
}
