/*
 * Wraps the portfolio endpoints of the platform API. Create, delete, update and the three listing
 * calls each post their request object with the bearer token through the inherited PostAsync and
 * hand back its (response code, data) tuple.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.PortfolioRequests;
using Domain.Enums;

namespace Infrastructure.Platform.Repositories
{
    public class PortfolioRepository : Repository, IPortfolioRepository
    {
        public PortfolioRepository(HttpClient httpClient) : base(httpClient) { }

        public async Task<(APIResponseCodeType, object)> CreateAsync(CreatePortfolioRequest request, string token) =>
            await this.PostAsync(PortfolioEndpoints.Create, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeletePortfolioByIdRequest request, string token) =>
            await this.PostAsync(PortfolioEndpoints.DeleteById, request, token).ConfigureAwait(false);

        /// <summary>
        /// This is the only method here without a request object. It posts null content, so the
        /// result depends on the endpoint and token alone.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> GetInvitationPortfoliosAsync(string token) =>
           await this.PostAsync(PortfolioEndpoints.GetInvitationPortfolios, null, token).ConfigureAwait(false);

        /// <summary>
        /// Status filtering is left to the server: the request object is serialized into the body,
        /// and nothing is checked or filtered on this side.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> GetPersonalPortfoliosByStatusAsync(GetPersonalPortfoliosByStatusRequest request, string token) =>
           await this.PostAsync(PortfolioEndpoints.GetPersonalPortfoliosByStatus, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> GetSharedPortfoliosByStatusAsync(GetSharedPortfoliosByStatusRequest request, string token) =>
            await this.PostAsync(PortfolioEndpoints.GetSharedPortfoliosByStatus, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> UpdateAsync(UpdatePortfolioRequest request, string token) =>
           await this.PostAsync(PortfolioEndpoints.Update, request, token).ConfigureAwait(false);
    }
}
