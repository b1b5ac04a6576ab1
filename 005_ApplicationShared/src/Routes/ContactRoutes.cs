/*
 * Route-name constants for contact operations, each equal to its identifier through nameof. They
 * cover accepting invitations, listing personal contacts, and counting or listing received and
 * sent invitations by status.
 */
namespace Application.Shared.Routes
{
    public static class ContactRoutes
    {
        public const string AcceptContactInvitationById = nameof(AcceptContactInvitationById);
        public const string GetPersonalContacts = nameof(GetPersonalContacts);
        public const string GetReceivedContactInvitationsCount = nameof(GetReceivedContactInvitationsCount);
        public const string GetReceivedContactInvitationsByStatus = nameof(GetReceivedContactInvitationsByStatus);
        public const string GetSentContactInvitationsByStatus = nameof(GetSentContactInvitationsByStatus);
    }
}
