/*
 * Holds login state: startup mode, subscriptions, the login user, announcements, and messages for
 * a blocked installation, an unavailable backend and an expired certificate. Show flags exist for
 * the announcements, the installation message and the certificate message. The methods complete a
 * default login from an AttemptLoginResultGalvelio, continue afterwards on a default or an Xs2A
 * path, and call OpenConectusAfterLogin.
 */
using MobileApp.Shared.Models.Login;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;
using CommunityToolkit.Mvvm.Input;

namespace MobileApp.Shared.Managers;

public interface ILoginManager : IManager
{
    StartupModus StartupMode { get; set; }
    IEnumerable<UserAccountSelectionModel> Subscriptions { get; set; }
    ILoginUser LoginUser { get; set; }
    string LoginActionTitle { get; set; }
    ObservableCollection<AnnouncementModel> Announcements { get; set; }
    MessageModel InstallationBlockedMessage { get; set; }
    MessageWithActionModel BackendUnavailableMessage { get; set; }
    bool IsCertificateExpired { get; set; }
    bool ShowAnnouncements { get; set; }
    bool ShowInstallationBlockedMessage { get; set; }
    bool ShowCertificateExpiredMessage { get; set; }
    MessageModel CertificateExpiredMessage { get; set; }

    Task CompleteLoginDefault(AttemptLoginResultGalvelio attemptLoginDefaultResult);
    Task ContinueAfterLoginDefault();
    Task ContinueAfterLoginXs2A();
    Task OpenConectusAfterLogin();
    void SetCertificateExpiredMessage();
    /// <summary>
    /// Takes an announcement and an async command. The matching property is a
    /// MessageWithActionModel rather than a plain MessageModel.
    /// </summary>
    void SetBackendUnavailableMessage(AnnouncementModel announcement, IAsyncRelayCommand action);
}
