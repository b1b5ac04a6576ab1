/*
 * Contract for project operations. Every method takes the caller's token and returns a task of an
 * APIResponseCodeType paired with an untyped object payload. Its method names mirror the routes in
 * ProjectEndpoints: create, update and delete plus queries narrowed by portfolio, status or both.
 * Only the all-invitations query takes no request object.
 */
using Domain.Enums;
using Project = Application.Shared.ProjectRequests;
using System.Threading.Tasks;

namespace Application.Platform.Interfaces.Repositories
{
    public interface IProjectRepository
    {
        Task<(APIResponseCodeType, object)> CreateAsync(Project.CreateProjectRequest request, string token);

        Task<(APIResponseCodeType, object)> DeleteByIdAsync(Project.DeleteProjectByIdRequest request, string token);

        /// <summary>
        /// This is the one query here without a request object; narrowing invitations to a
        /// portfolio uses the next method instead.
        /// </summary>
        Task<(APIResponseCodeType, object)> GetAllInvitationProjectsAsync(string token);

        Task<(APIResponseCodeType, object)> GetInvitationProjectsByPortfolioIdAsync(Project.GetInvitationProjectsByPortfolioIdRequest request, string token);

        Task<(APIResponseCodeType, object)> GetPersonalProjectsByStatusAsync(Project.GetPersonalProjectsByStatusRequest request, string token);

        Task<(APIResponseCodeType, object)> GetPersonalProjectsByPortfolioIdAndStatusAsync(Project.GetPersonalProjectsByPortfolioIdAndStatusRequest request, string token);

        Task<(APIResponseCodeType, object)> GetSharedProjectsByPortfolioIdAndStatusAsync(Project.GetSharedProjectsByPortfolioIdAndStatusRequest request, string token);

        Task<(APIResponseCodeType, object)> UpdateAsync(Project.UpdateProjectRequest request, string token);
    }
}
