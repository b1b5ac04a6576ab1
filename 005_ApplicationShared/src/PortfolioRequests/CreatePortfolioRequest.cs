/*
 * Request that carries the name for a new portfolio. The parameterless constructor leaves the name
 * null.
 */
namespace Application.Shared.PortfolioRequests
{
    public class CreatePortfolioRequest
    {
        public string Name { get; set; }


        public CreatePortfolioRequest()
        {
        }

        public CreatePortfolioRequest(string name)
        {
            Name = name;
        }
    }
}
