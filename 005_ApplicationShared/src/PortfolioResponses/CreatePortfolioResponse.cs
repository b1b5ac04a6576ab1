/*
 * Response for portfolio creation that returns the new id through BaseResponse, plus the creation
 * time and name. The constructor takes created, id and name in that order.
 */
using Application.Shared.BaseResponses;
using System;

namespace Application.Shared.PortfolioResponses
{
    public class CreatePortfolioResponse : BaseResponse
    {
        public DateTime Created { get; set; }
        public string Name { get; set; }


        public CreatePortfolioResponse()
        {
        }

        public CreatePortfolioResponse(DateTime created, string id, string name) : base(id)
        {
            Created = created;
            Name = name;
        }
    }
}
