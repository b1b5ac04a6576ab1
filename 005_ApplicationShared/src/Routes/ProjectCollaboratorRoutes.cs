/*
 * Route names for accepting or rejecting project invitations and for batch-updating a project's
 * collaborators. Each is equal to its identifier.
 */
namespace Application.Shared.Routes
{
    public static class ProjectCollaboratorRoutes
    {
        public const string AcceptProjectInvitationById = nameof(AcceptProjectInvitationById);
        public const string RejectProjectInvitationById = nameof(RejectProjectInvitationById);
        public const string UpdateProjectCollaboratorsByProjectId = nameof(UpdateProjectCollaboratorsByProjectId);
    }
}
