using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using MobileApp.Shared.Attributes;
using MobileApp.Shared.Models.InternalCommunication.App;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Utils;
using DrameLix.Error;
using DrameLix.Logging;
using DrameLix.Mvvm.Interfaces;
using DrameLix.Util;

namespace MobileApp.Shared.ViewModels;

/// <summary>
/// Base of the bank's view models: change notification, the page's message bar, a blocking state
/// (IsLoading) that keeps a second tap from running an action twice, the page's appearing hooks,
/// confirmation bottom sheets, and the reset on log-out (LoggedOutEvent) of the properties marked ClearOnReset.
/// </summary>
public abstract class BaseViewModel : ObservableObject, IViewModel, IAsyncContentPageViewModel
{
    private bool _isLoading;
    private BottomSheetConfirmation _confirmation;

    protected BaseViewModel()
    {
        InternalCommunicationUtil.Handle<LoggedOutEvent>(this, _ => Reset());
    }

    public MessageHandler MessageHandler { get; } = new();

    /// <summary>
    /// True while a blocking action runs.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    /// <summary>
    /// The question of the confirmation bottom sheet last asked for.
    /// </summary>
    public BottomSheetConfirmation Confirmation
    {
        get => _confirmation;
        private set => SetProperty(ref _confirmation, value);
    }

    /// <summary>
    /// The page opens its confirmation sheet on this, and closes its sheets on the other.
    /// </summary>
    public IInteraction OpenConfirmationInteraction { get; } = new Interaction();

    public IInteraction CloseBottomSheetInteraction { get; } = new Interaction();

    protected ILogHandler LogHandler => Resolve<ILogHandler>() ?? FallbackLogHandler;

    private static readonly ILogHandler FallbackLogHandler = new LogHandler();

    public async Task OnAppearing(IAsyncContentPage page)
    {
        MessageHandler.Attach();
        await OnAppearingAsync();
    }

    public async Task OnDisappearing(IAsyncContentPage page)
    {
        MessageHandler.Detach();
        await OnDisappearingAsync();
    }

    protected virtual Task OnAppearingAsync() => Task.CompletedTask;

    protected virtual Task OnDisappearingAsync() => Task.CompletedTask;

    /// <summary>
    /// Sets every property marked ClearOnReset back, hides the message and ends the blocking state.
    /// Overrides call base.Reset() first.
    /// </summary>
    public virtual void Reset()
    {
        foreach (var property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (property.GetCustomAttribute<ClearOnResetAttribute>() is not { } clear || !property.CanWrite)
            {
                continue;
            }

            var type = property.PropertyType;
            var value = clear.Value ?? (type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null);
            property.SetValue(this, value);
        }

        MessageHandler.Hide();
        IsLoading = false;
    }

    /// <summary>
    /// Runs the action unless another blocking action is still running.
    /// </summary>
    protected void ExecuteBlocking(Action action)
    {
        if (IsLoading)
        {
            return;
        }

        IsLoading = true;
        try
        {
            action();
        }
        finally
        {
            IsLoading = false;
        }
    }

    protected async Task ExecuteBlockingAsync(Func<Task> action)
    {
        if (IsLoading)
        {
            return;
        }

        IsLoading = true;
        try
        {
            await action();
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// An unexpected error: logged, reported and told to the user by the error processor.
    /// </summary>
    protected void HandleException(Exception exception)
    {
        var processor = Resolve<IErrorProcessor>();
        if (processor != null)
        {
            processor.HandleException(exception);
        }
        else
        {
            LogHandler.LogException(exception);
        }
    }

    public void RequestBottomSheetConfirmation(string title, string info, Action confirmCallback, Action cancelCallback = null, string confirmText = null, Color confirmColor = null, string confirmIcon = null)
    {
        Confirmation = new BottomSheetConfirmation
        {
            Title = title,
            Info = info,
            ConfirmText = confirmText,
            ConfirmColor = confirmColor,
            ConfirmIcon = confirmIcon,
            ConfirmCommand = new Command(async () =>
            {
                await CloseBottomSheet();
                confirmCallback?.Invoke();
            }),
            CancelCommand = new Command(async () =>
            {
                await CloseBottomSheet();
                cancelCallback?.Invoke();
            })
        };
        OpenConfirmationInteraction.Invoke(Confirmation);
    }

    public Task CloseBottomSheet(Page page = null)
    {
        CloseBottomSheetInteraction.Invoke(page);
        return Task.CompletedTask;
    }

    protected static T Resolve<T>() where T : class
    {
        try
        {
            return DependencyUtils.GetDependency<T>();
        }
        catch (NullReferenceException)
        {
            // No service provider yet (a page shown before the app was built).
            return null;
        }
    }
}
