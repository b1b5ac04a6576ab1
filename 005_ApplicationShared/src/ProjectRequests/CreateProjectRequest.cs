/*
 * Request to create a project under a portfolio. It carries a name and a collection of
 * invitations, each a pair of role id and contact id.
 */
using Application.Shared.ProjectCollaboratorRequests;
using System.Collections.Generic;

namespace Application.Shared.ProjectRequests
{
    public class CreateProjectRequest
    {
        public string Name { get; set; }
        public string PortfolioId { get; set; }
        /// <summary>
        /// Left null by the parameterless constructor unless the payload supplies it.
        /// </summary>
        public IReadOnlyCollection<CreateProjectInvitationRequest> ProjectInvitations { get; set; }


        public CreateProjectRequest()
        {
        }

        public CreateProjectRequest(string name, string portfolioId, IReadOnlyCollection<CreateProjectInvitationRequest> projectInvitations)
        {
            Name = name;
            PortfolioId = portfolioId;
            ProjectInvitations = projectInvitations;
        }
    }
}
