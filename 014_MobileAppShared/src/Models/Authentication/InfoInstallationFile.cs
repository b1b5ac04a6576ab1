using MobileApp.Shared.Models.Common;
using QuaroNo.Response;

namespace MobileApp.Shared.Models.Authentication;

/// <summary>
/// This device's installation file, opened, as the sign starts send it to the server; with the
/// message to show when it could not be had.
/// </summary>
public class InfoInstallationFile : IControllerResult
{
    public byte[] InstallationFileByteArray { get; set; }

    public string InstallationFileName { get; set; }

    /// <summary>
    /// The server's time when the file was asked for.
    /// </summary>
    public DateTime CurrentTime { get; set; }

    public MessageWidgetType WidgetType { get; set; }

    public MessageDisplayType DisplayType { get; set; }

    public string Title { get; set; }

    public string Message { get; set; }

    public bool HasError { get; set; }

    public Action ReturnAction { get; set; }

    public Action RetryAction { get; set; }

    public Action CancelAction { get; set; }
}
