/*
 * Exposes a remaining-time text, close and log-out commands, and ShowInactivityWarning as an
 * awaitable task.
 */
using CommunityToolkit.Mvvm.Input;

namespace MobileApp.Shared.Managers;

public interface IInactivityManager : IManager
{
    string TimeRemainingText { get; set; }
    IAsyncRelayCommand CloseCommand { get; }
    IAsyncRelayCommand LogOutCommand { get; }
    Task ShowInactivityWarning();
}
