/*
 * URLs for accepting or rejecting a project invitation and for updating a project's collaborators,
 * rebuilt from AppConfigurations.APIUri under /api/ProjectCollaborator/ on each read.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public static class ProjectCollaboratorEndpoints
    {
        public static string AcceptProjectInvitationById => $"{Configuration.APIUri}/api/ProjectCollaborator/AcceptProjectInvitationById";

        public static string RejectProjectInvitationById => $"{Configuration.APIUri}/api/ProjectCollaborator/RejectProjectInvitationById";

        public static string UpdateProjectCollaboratorsByProjectId => $"{Configuration.APIUri}/api/ProjectCollaborator/UpdateProjectCollaboratorsByProjectId";
    }
}
