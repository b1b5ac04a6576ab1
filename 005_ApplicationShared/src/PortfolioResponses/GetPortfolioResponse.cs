/*
 * Builds a read model of a Portfolio with its id, its name and a GetUserResponse summary of its
 * creator. The projects collection is left empty for the caller to fill.
 */
using Application.Shared.BaseResponses;
using Application.Shared.ProjectResponses;
using Application.Shared.UserResponses;
using Domain.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Application.Shared.PortfolioResponses
{
    public class GetPortfolioResponse : BaseResponse
    {
        public GetUserResponse Creator { get; set; }
        public string Name { get; set; }
        public IReadOnlyCollection<GetProjectResponse> Projects { get; set; }


        public GetPortfolioResponse()
        {
        }

        public GetPortfolioResponse(Portfolio portfolio) : base(portfolio.Id)
        {
            // Portfolio.Creator must be loaded, because its email, names and id are read directly
            // and a null creator throws here.
            Creator = new GetUserResponse(portfolio.Creator.Email, portfolio.Creator.FirstName, portfolio.Creator.Id, portfolio.Creator.LastName);
            Name = portfolio.Name;
            // Starts empty rather than null. Through this read-only interface it is replaced, not
            // added to.
            Projects = new Collection<GetProjectResponse>();
        }
    }
}
