/*
 * Calls the project endpoints of the platform API. Each method posts its request object and bearer
 * token to one project endpoint via the inherited PostAsync and returns the (response code, data)
 * pair unchanged; nothing is cached or checked here. Several reads narrow by portfolio id, status
 * or both, and that narrowing happens on the server from the fields of the posted request.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.ProjectRequests;
using Domain.Enums;

namespace Infrastructure.Platform.Repositories
{
    public class ProjectRepository : Repository, IProjectRepository
    {
        public ProjectRepository(HttpClient httpClient) : base(httpClient) { }

        public async Task<(APIResponseCodeType, object)> CreateAsync(CreateProjectRequest request, string token) =>
            await this.PostAsync(ProjectEndpoints.Create, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> DeleteByIdAsync(DeleteProjectByIdRequest request, string token) =>
           await this.PostAsync(ProjectEndpoints.DeleteById, request, token).ConfigureAwait(false);

        /// <summary>
        /// Unlike the other project reads, this one takes no request and posts null content.
        /// GetInvitationProjectsByPortfolioIdAsync below is the variant narrowed to one portfolio
        /// by its request.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> GetAllInvitationProjectsAsync(string token) =>
            await this.PostAsync(ProjectEndpoints.GetAllInvitationProjects, null, token).ConfigureAwait(false);        

        public async Task<(APIResponseCodeType, object)> GetInvitationProjectsByPortfolioIdAsync(GetInvitationProjectsByPortfolioIdRequest request, string token) =>
            await this.PostAsync(ProjectEndpoints.GetInvitationProjectsByPortfolioId, request, token).ConfigureAwait(false);        

        public async Task<(APIResponseCodeType, object)> GetPersonalProjectsByPortfolioIdAndStatusAsync(GetPersonalProjectsByPortfolioIdAndStatusRequest request, string token) =>
            await this.PostAsync(ProjectEndpoints.GetPersonalProjectsByPortfolioIdAndStatus, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> GetPersonalProjectsByStatusAsync(GetPersonalProjectsByStatusRequest request, string token) =>
            await this.PostAsync(ProjectEndpoints.GetPersonalProjectsByStatus, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> GetSharedProjectsByPortfolioIdAndStatusAsync(GetSharedProjectsByPortfolioIdAndStatusRequest request, string token) =>
            await this.PostAsync(ProjectEndpoints.GetSharedProjectsByPortfolioIdAndStatus, request, token).ConfigureAwait(false);

        /// <summary>
        /// Update posts the whole request object. A 404 from the endpoint is reported as NotFound
        /// before the body is read.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> UpdateAsync(UpdateProjectRequest request, string token) =>
           await this.PostAsync(ProjectEndpoints.Update, request, token).ConfigureAwait(false);
    }
}
