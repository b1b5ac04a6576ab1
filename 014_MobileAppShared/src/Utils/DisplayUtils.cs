using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.InternalCommunication.Display;
using DrameLix.Extensions;
using QuaroNo.Response;

namespace MobileApp.Shared.Utils;

/// <summary>
/// Shows messages to the user: inline in the current page's message bar (the page listens for the
/// events) or as a pop-up over the app.
/// </summary>
public static class DisplayUtils
{
    public static void ShowInlineMessage(IControllerResult result)
    {
        InternalCommunicationUtil.Trigger(new ShowInlineMessageEvent(result));
    }

    public static void HideInlineMessage()
    {
        InternalCommunicationUtil.Trigger(new HideInlineMessageEvent());
    }

    /// <summary>
    /// An error text in the current page's message bar.
    /// </summary>
    public static Task ShowInlineError(string message)
    {
        return new ControllerResult<object> { HasError = true, Message = message, DisplayType = MessageDisplayType.INLINE_TEXT, WidgetType = MessageWidgetType.ERROR }.ShowControllerResultMessage();
    }

    /// <summary>
    /// Shows the pop-up on the UI thread; without a page to show it on, nothing is shown.
    /// </summary>
    public static Task ShowPopup(string title, string message, string button = null)
    {
        var page = Shell.Current ?? Application.Current?.Windows.FirstOrDefault()?.Page;
        if (page == null)
        {
            return Task.CompletedTask;
        }

        return page.GetDispatcher().DispatchAsync(() => page.DisplayAlertAsync(title, message, button ?? AppResources.general_close));
    }

    /// <summary>
    /// Asks a question with two answers on the UI thread; true for accept. Without a page to ask it
    /// on, the answer is cancel.
    /// </summary>
    public static Task<bool> ShowQuestion(string title, string message, string accept, string cancel)
    {
        var page = Shell.Current ?? Application.Current?.Windows.FirstOrDefault()?.Page;
        if (page == null)
        {
            return Task.FromResult(false);
        }

        return page.GetDispatcher().DispatchAsync(() => page.DisplayAlertAsync(title, message, accept, cancel));
    }
}
