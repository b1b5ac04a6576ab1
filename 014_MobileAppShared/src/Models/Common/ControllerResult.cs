using QuaroNo.Response;

namespace MobileApp.Shared.Models.Common;

/// <summary>
/// The outcome of one server call as the callers use it: the response itself plus the message to
/// show and whether it is an error.
/// </summary>
public class ControllerResult<T> : IControllerResult
{
    public T Response { get; set; }

    public MessageWidgetType WidgetType { get; set; }

    public MessageDisplayType DisplayType { get; set; }

    public string Title { get; set; }

    public string Message { get; set; }

    public bool HasError { get; set; }

    public Action ReturnAction { get; set; }

    public Action RetryAction { get; set; }

    public Action CancelAction { get; set; }
}
