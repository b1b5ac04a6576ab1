using System.Security.Cryptography;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Communication.Http;
using DrameLix.Logging;
using DrameLix.Session;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;

namespace MobileApp.Shared.Services;

/// <summary>
/// Opens the secure session with the server: checks that this app version may connect, starts a
/// session (the server's id and RSA public key), sends a fresh AES key encrypted with that public
/// key, and from then on every call travels encrypted with it.
/// </summary>
public class StartupService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    ISessionController sessionController, ISession session, MobileHttpConfig httpConfig)
    : BaseService(platform, logHandler, installationProcessor, securityApi), IStartupService
{
    /// <summary>
    /// True when the session is open; false when the server refuses this app (too old) or a step
    /// fails.
    /// </summary>
    public async Task<bool> Startup()
    {
        session.Reset();

        var deviceInfo = Platform.UpdateManager.GetDeviceInfo();
        var appInfo = Platform.UpdateManager.GetAppInfo();

        var supported = await sessionController.CheckSupported(new CheckSupportedRequest { DeviceInfo = deviceInfo, AppInfo = appInfo });
        if (supported?.ResultCode != GeneralResultCode.Success || !supported.AllowAccess)
        {
            LogHandler.Log(LogType.Session, "App not supported");
            return false;
        }

        var started = await sessionController.StartSession(new StartSessionRequest
        {
            DeviceInfo = deviceInfo,
            AppInfo = appInfo,
            PlatformType = Platform.Type,
            CertificateHashes = (httpConfig?.AllowedCertificates ?? []).Select(certificate => certificate.GetCertHashString(HashAlgorithmName.SHA256)).ToList()
        });
        if (started?.ResultCode != GeneralResultCode.Success || string.IsNullOrEmpty(started.SessionId) || started.PublicKey == null)
        {
            return false;
        }

        session.SetSessionId(started.SessionId);

        var symmetricKey = SecurityApi.ExportSymmetricKey(new SymmetricKeyWithIv(SecurityApi.GenerateRandomBytes(32), SecurityApi.GenerateRandomBytes(16)));
        var encryptedKey = SecurityApi.For(symmetricKey).EncryptAsymmetric(started.PublicKey.ImportPublicKey()).AsByteArray();

        var established = await sessionController.EstablishCommunication(new EstablishCommunicationRequest { EncryptedSymmetricKey = encryptedKey });
        if (established?.ResultCode != GeneralResultCode.Success || established.EndpointKey == null)
        {
            return false;
        }

        session.SetEncryptionKey(symmetricKey);
        session.SetEndpointKey(established.EndpointKey);
        session.SetOutgoingEncryptionMode(true);
        session.SetIncomingEncryptionMode(true);
        session.SetEndpointMode(true);

        LogHandler.Log(LogType.Session, "Session started");
        return true;
    }
}
