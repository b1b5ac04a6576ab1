/*
 * Declares how a user name and auth token are saved, read back, deleted and checked for existence.
 */
namespace MobileApp
{
    public interface ICredentialsService
    {
        string UserName { get; }
        string AuthToken { get; }
        void SaveCredentials(string username, string authToken);
        void DeleteCredentials();
        bool DoCredentialsExist();
    }
}
