/*
 * Builds the URLs of the contact API actions by appending /api/Contact/ and the action name to
 * AppConfigurations.APIUri. Each property is expression-bodied, so the base address is read again
 * on every access and a changed base takes effect on the next read.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public class ContactEndpoints
    {
        public static string AcceptContactInvitationById => $"{Configuration.APIUri}/api/Contact/AcceptContactInvitationById";

        public static string Create => $"{Configuration.APIUri}/api/Contact/Create";

        public static string DeleteById => $"{Configuration.APIUri}/api/Contact/DeleteById";

        public static string GetPersonalContacts => $"{Configuration.APIUri}/api/Contact/GetPersonalContacts";

        public static string GetReceivedContactInvitationsByStatus => $"{Configuration.APIUri}/api/Contact/GetReceivedContactInvitationsByStatus";

        public static string GetSentContactInvitationsByStatus => $"{Configuration.APIUri}/api/Contact/GetSentContactInvitationsByStatus";
    }
}
