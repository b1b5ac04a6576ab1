/*
 * Keeps log-out state in two fields: `_isBlocked` and `_pendingLogout`. Messages registered in the
 * constructor change them, and `Logout` reads them. A log-out that is not blocked runs in a fixed
 * order: the server call, then `ResetSession`, then the app's log-out navigation. `ResetSession`
 * can also be called alone, to clear local state without contacting the server or navigating.
 */
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.InternalCommunication.App;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using DrameLix;
using DrameLix.App;
using DrameLix.Logging;
using DrameLix.Session;
using DrameLix.Util;
using Microsoft.Extensions.DependencyInjection;
using ZalriFen.Frontend.Shared.Modules.Logout.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Logout.Requests;

namespace MobileApp.Shared.Processors;

/// <summary>
/// Ends the user's session: tells the server, forgets everything of the session on the device
/// (session keys, user, cached data, every manager's state) and shows the log-out page. While
/// another app of the bank is being opened (BlockLogoutEvent … UnblockLogoutEvent) a log-out is
/// put off until it is unblocked.
/// </summary>
public class LogoutProcessor : ILogoutProcessor
{
    private readonly ILogoutController _logoutController;
    private readonly ISession _session;
    private readonly IPlatform _platform;
    private readonly ILogHandler _logHandler;
    private readonly IServiceProvider _services;
    private bool _isBlocked;
    /// <summary>
    /// Holds only the latest deferred log-out; a second call while blocked overwrites the first
    /// one's navigate flag and message.
    /// </summary>
    private (bool Navigate, string Message)? _pendingLogout;

    public LogoutProcessor(ILogoutController logoutController, ISession session, IPlatform platform, ILogHandler logHandler, IServiceProvider services)
    {
        _logoutController = logoutController;
        _session = session;
        _platform = platform;
        _logHandler = logHandler;
        _services = services;

        // Registered in the constructor, so blocking works from the moment this instance exists.
        InternalCommunicationUtil.Handle<BlockLogoutEvent>(this, _ => _isBlocked = true);
        InternalCommunicationUtil.Handle<UnblockLogoutEvent>(this, _ => OnUnblocked());
    }

    public async Task Logout(bool navigate = true, string message = null)
    {
        if (_isBlocked)
        {
            _pendingLogout = (navigate, message);
            return;
        }

        try
        {
            // A log-out counts as forced whenever a message is given: `Logout(true, "expired")`
            // sends true, `Logout()` sends false.
            await _logoutController.Logout(new LogoutRequest { IsForcedLogout = !string.IsNullOrEmpty(message) });
        }
        catch (Exception exception)
        {
            // The device forgets the session whether or not the server heard of it.
            _logHandler.LogException(exception);
        }

        // Runs even when the server call threw, since that exception is caught above.
        ResetSession();
        _logHandler.Log(LogType.Session, AppConstants.SESSION_LOGGED_OUT);

        if (navigate)
        {
            (Application.Current as IMobileAppGalvelio)?.Logout(message);
        }
    }

    public void ResetSession()
    {
        _platform?.UserActivityManager?.StopUserActivityChecker(true);
        _session.Reset();

        PreferencesUtils.Remove(AppConstants.MEM_KEY_CURRENT_USER);
        PreferencesUtils.Remove(AppConstants.MEM_KEY_CURRENT_SUBSCRIPTION);
        PreferencesUtils.Set(AppConstants.SESSION_LOGGED_IN, false);

        // A service that is not registered yields null and is skipped.
        _services.GetService<IBankAccountService>()?.ClearCache();
        _services.GetService<ICardService>()?.ClearCache();
        _services.GetService<IInvestmentService>()?.ClearCache();
        _services.GetService<IOfficeService>()?.ClearOfficesInMemory();

        foreach (var manager in _services.GetServices<IManager>())
        {
            manager.Reset();
        }

        // Raised last, so listeners see a session that is already cleared.
        InternalCommunicationUtil.Trigger(new LoggedOutEvent());
    }

    private void OnUnblocked()
    {
        // Cleared before the replay, so the replayed `Logout` is not deferred again.
        _isBlocked = false;
        if (_pendingLogout is { } pending)
        {
            _pendingLogout = null;
            // Not awaited; its server call and reset finish after this handler returns.
            _ = Logout(pending.Navigate, pending.Message);
        }
    }
}
