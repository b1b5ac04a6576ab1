/*
 * Declares one read that returns linked app information as a plain response.
 */
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace MobileApp.Shared.Services;

public interface ILinkedAppService
{
    Task<GetLinkedAppInfoResponse> GetLinkedApps();
}
