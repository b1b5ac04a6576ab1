/*
 * Bundles a project id, a ProjectCollaboratorDTO and an UpdateType as the payload of
 * CollaboratorAdditionEvent; all three are set once by the constructor, and their setters are
 * private.
 */
using Application.MobileApp.DTOs;
using Domain.Enums;

namespace Application.MobileApp.Events
{
    public class CollaboratorUploadDTO
    {
        public string ProjectId { get; private set; }

        public ProjectCollaboratorDTO ProjectCollaborator { get; private set; }

        public UpdateType UpdateType { get; private set; }


        public CollaboratorUploadDTO(string projectId, ProjectCollaboratorDTO collaborator, UpdateType updateType)
        {
            ProjectId = projectId;
            ProjectCollaborator = collaborator;
            UpdateType = updateType;
        }
    }
}
