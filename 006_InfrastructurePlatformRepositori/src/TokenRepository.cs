/*
 * Asks the platform API for a token by posting the generate-token request through PostAsync.
 */
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.TokenRequests;
using Domain.Enums;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class TokenRepository : Repository, ITokenRepository
    {
        public TokenRepository(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// No token exists yet at this point, so null is passed and the request goes out without an
        /// Authorization header.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> GenerateTokenAsync(GenerateTokenRequest request) =>
          await this.PostAsync(TokenEndpoints.GenerateToken, request, null).ConfigureAwait(false);
    }
}
