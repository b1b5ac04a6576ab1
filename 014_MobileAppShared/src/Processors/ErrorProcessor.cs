using MobileApp.Shared.Localization;
using MobileApp.Shared.Utils;
using DrameLix;
using DrameLix.Error;
using DrameLix.Logging;
using ZalriFen.Frontend.Shared.Modules.Error.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Error.Requests;

namespace MobileApp.Shared.Processors;

/// <summary>
/// Collects the app's errors: logs each, reports it to the server with the log so far, and tells
/// the user something went wrong (a handled one only; after an uncaught one the app is gone).
/// </summary>
public class ErrorProcessor(IErrorController errorController, ILogHandler logHandler, IPlatform platform) : IErrorProcessor
{
    private readonly List<Exception> _exceptions = [];

    public IList<Exception> Exceptions => _exceptions;

    public void HandleException(Exception exception)
    {
        Collect(exception);
        _ = ReportAsync(exception, false);
        _ = DisplayUtils.ShowPopup(AppResources.general_oops, AppResources.general_technical_difficulties);
    }

    public void HandleUncaughtException(Exception exception)
    {
        Collect(exception);
        _ = ReportAsync(exception, true);
    }

    private void Collect(Exception exception)
    {
        lock (_exceptions)
        {
            _exceptions.Add(exception);
        }

        logHandler.LogException(exception);
    }

    /// <summary>
    /// Sends the error to the server; an error while reporting is only logged.
    /// </summary>
    public async Task ReportAsync(Exception exception, bool isUnhandledException)
    {
        try
        {
            await errorController.HandleAppError(new HandleErrorRequest
            {
                AppLogging = logHandler.GiveLogging().Select(entry => entry.ToString()).ToList(),
                ErrorMessage = exception?.Message,
                StackTrace = exception?.StackTrace,
                AppInfo = platform?.UpdateManager?.GetAppInfo(),
                DeviceInfo = platform?.UpdateManager?.GetDeviceInfo(),
                IsUnhandledException = isUnhandledException
            });
        }
        catch (Exception reportException)
        {
            logHandler.Log(LogType.Warning, "Error report not sent: " + reportException.Message);
        }
    }
}
