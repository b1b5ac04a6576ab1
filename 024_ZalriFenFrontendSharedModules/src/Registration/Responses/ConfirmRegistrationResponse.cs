/*
 * Carries the outcome of confirming a registration: a RegistrationAction result code, installation
 * file content and its file name, the user's first and last names, and a message.
 */
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Responses
{
    public class ConfirmRegistrationResponse : ResponseBase<RegistrationAction>
    {
        public string InstallationFile { get; set; }
        public string InstallationFileName { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public MessageModel Message { get; set; }
    }
}
