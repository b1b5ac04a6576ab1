/*
 * Declares installation file operations: async info lookup, synchronous blocking and async
 * removal.
 */
using MobileApp.Shared.Models.Authentication;

namespace MobileApp.Shared.Services;

public interface IUserService
{
    Task<InfoInstallationFile> GetInfoInstallationFile();
    void BlockInstallation();
    Task RemoveInstallation();
}
