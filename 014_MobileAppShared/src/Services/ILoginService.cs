/*
 * Declares the login contract: a session liveness check, a supported check, and login
 * initialization. It has two login paths: AttemptLoginDefault takes a user, a PIN and an
 * authentication method, while AttemptLoginXs2a takes only the user. A subscription can be
 * selected by number, and each path has its own AfterLogin method.
 */
using MobileApp.Shared.Models.Login;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace MobileApp.Shared.Services;

public interface ILoginService
{
    Task<bool> CheckSessionAlive();

    Task<CheckSupportedResponse> CheckSupported();

    Task<InitializeLoginResult> InitializeLogin();

    Task<AttemptLoginResultGalvelio> AttemptLoginDefault(LoginUser loginUser, string pin, AuthenticationMethod authenticationMethod);

    Task<AttemptLoginResultGalvelio> AttemptLoginXs2a(LoginUser loginUser);

    Task<SelectSubscriptionResult> SelectSubscription(string subscriptionNumber);

    Task<AfterLoginDefaultResult> AfterLoginDefault();

    Task<AfterLoginXs2aResult> AfterLoginXs2a();
}
