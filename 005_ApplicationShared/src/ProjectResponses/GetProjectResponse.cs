/*
 * Builds a read model of a Project: its id through BaseResponse, its name, its portfolio id and a
 * user summary of its creator. The collaborator and task collections start empty for the caller to
 * fill.
 */
using Application.Shared.BaseResponses;
using Application.Shared.ProjectCollaboratorResponses;
using Application.Shared.TaskResponses;
using Application.Shared.UserResponses;
using Domain.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Application.Shared.ProjectResponses
{
    public class GetProjectResponse : BaseResponse
    {
        public GetUserResponse Creator { get; set; }
        public string Name { get; set; }
        public string PortfolioId { get; set; }
        public IReadOnlyCollection<GetProjectCollaboratorResponse> ProjectCollaborators { get; set; }
        public IReadOnlyCollection<GetTaskResponse> Tasks { get; set; }

        public GetProjectResponse()
        {
        }

        public GetProjectResponse(Project project) : base(project.Id)
        {
            // Project.Creator must be present; its fields are read directly, so a null creator
            // throws.
            Creator = new GetUserResponse(project.Creator.Email, project.Creator.FirstName, project.Creator.Id, project.Creator.LastName);
            Name = project.Name;
            PortfolioId = project.PortfolioId;

            // Empty collections rather than null. Through the read-only interface, callers assign
            // new collections instead of adding to these.
            ProjectCollaborators = new Collection<GetProjectCollaboratorResponse>();
            Tasks = new Collection<GetTaskResponse>();
        }
    }
}
