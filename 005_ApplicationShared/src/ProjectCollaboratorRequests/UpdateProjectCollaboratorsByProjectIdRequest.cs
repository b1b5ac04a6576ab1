/*
 * Batches every collaborator change for one project into a single request: ids of collaborators to
 * delete, role updates for existing collaborators, and new invitations to create. The
 * parameterless constructor leaves all three collections null.
 */
using System.Collections.Generic;

namespace Application.Shared.ProjectCollaboratorRequests
{
    public class UpdateProjectCollaboratorsByProjectIdRequest
    {
        public string ProjectId { get; set; }
        public IReadOnlyCollection<string> ProjectCollaboratorsIdToDelete { get; set; }
        public IReadOnlyCollection<UpdateProjectCollaboratorRequest> ProjectCollaboratorsToUpdate { get; set; }
        public IReadOnlyCollection<CreateProjectInvitationRequest> ProjectInvitationsToCreate { get; set; }

        public UpdateProjectCollaboratorsByProjectIdRequest()
        {
        }

        /// <summary>
        /// The parameter order differs from the property order: invitations to create come before
        /// collaborators to update. Positional callers must follow this signature, not the property
        /// layout.
        /// </summary>
        public UpdateProjectCollaboratorsByProjectIdRequest(string projectId, IReadOnlyCollection<string> projectCollaboratorsIdToDelete,
            IReadOnlyCollection<CreateProjectInvitationRequest> projectInvitationsToCreate, IReadOnlyCollection<UpdateProjectCollaboratorRequest> projectCollaboratorsToUpdate)
        {
            ProjectId = projectId;
            ProjectCollaboratorsIdToDelete = projectCollaboratorsIdToDelete;
            ProjectCollaboratorsToUpdate = projectCollaboratorsToUpdate;
            ProjectInvitationsToCreate = projectInvitationsToCreate;
        }
    }
}
