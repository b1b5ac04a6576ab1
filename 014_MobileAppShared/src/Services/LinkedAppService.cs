using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// The bank's other apps (insurance, investing, professional) and Payconiq, to open from this one.
/// </summary>
public class LinkedAppService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    ISessionController sessionController) : BaseService(platform, logHandler, installationProcessor, securityApi), ILinkedAppService
{
    private GetLinkedAppInfoResponse _linkedApps;

    /// <summary>
    /// Fetched once; the package names do not change while the app runs.
    /// </summary>
    public async Task<GetLinkedAppInfoResponse> GetLinkedApps()
    {
        if (_linkedApps == null)
        {
            var response = await sessionController.GetLinkedAppInfo(new GetLinkedAppInfoRequest { DeviceInfo = Platform?.UpdateManager?.GetDeviceInfo() });
            _linkedApps = response?.ResultCode == QuaroNo.Response.GeneralResultCode.Success ? response : null;
            return response;
        }

        return _linkedApps;
    }
}
