using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Models.Common;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace MobileApp.Shared.Models.Login;

/// <summary>
/// The log-in page's start: the server's configuration and the users of the installation files
/// found on this device.
/// </summary>
public class InitializeLoginResult : ControllerResult<LoginConfigResponse>
{
    public List<LoginUser> LoginUsers { get; set; } = [];

    /// <summary>
    /// The server allows another installation to be registered on this device.
    /// </summary>
    public bool EnableNewRegistration { get; set; }
}

/// <summary>
/// A log-in attempt: logged in, or a subscription still to be chosen among Subscriptions.
/// </summary>
public class AttemptLoginResultGalvelio : ControllerResult<AttemptLoginPkiResponse>
{
    public AttemptLoginResult? Result => Response?.ResultCode;

    public bool MustSelectSubscription => Result == AttemptLoginResult.SuccessSelectAbo;

    public IEnumerable<UserAccountSelectionModel> Subscriptions => Response?.AvailableUserAccounts ?? [];
}

public class SelectSubscriptionResult : ControllerResult<SelectAbonnementResponse>;

public class AfterLoginDefaultResult : ControllerResult<AfterLoginResponse>;

public class AfterLoginXs2aResult : ControllerResult<AfterLoginResponse>;

/// <summary>
/// A message with a button doing something (e.g. trying again).
/// </summary>
public class MessageWithActionModel : MessageModel
{
    public string ActionText { get; set; }

    public IAsyncRelayCommand Action { get; set; }
}
