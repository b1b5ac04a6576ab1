/*
 * Contract for portfolio operations: create, delete, update and three queries. Each call takes the
 * token and returns a task of an APIResponseCodeType paired with an untyped object payload. All
 * methods except the invitation query also take a typed request, and personal and shared
 * portfolios use separate request types.
 */
using Domain.Enums;
using Portfolio = Application.Shared.PortfolioRequests;
using System.Threading.Tasks;

namespace Application.Platform.Interfaces.Repositories
{
    public interface IPortfolioRepository
    {
        Task<(APIResponseCodeType, object)> CreateAsync(Portfolio.CreatePortfolioRequest request, string token);

        Task<(APIResponseCodeType, object)> DeleteByIdAsync(Portfolio.DeletePortfolioByIdRequest request, string token);

        Task<(APIResponseCodeType, object)> GetInvitationPortfoliosAsync(string token);

        Task<(APIResponseCodeType, object)> GetPersonalPortfoliosByStatusAsync(Portfolio.GetPersonalPortfoliosByStatusRequest request, string token);

        Task<(APIResponseCodeType, object)> GetSharedPortfoliosByStatusAsync(Portfolio.GetSharedPortfoliosByStatusRequest request, string token);

        Task<(APIResponseCodeType, object)> UpdateAsync(Portfolio.UpdatePortfolioRequest request, string token);
    }
}
