using CommunityToolkit.Mvvm.ComponentModel;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.InternalCommunication.Display;
using MobileApp.Shared.Utils;
using QuaroNo.Response;

namespace MobileApp.Shared.Mvvm;

/// <summary>
/// The message bar of one page (MessageControl binds to it): the inline message a result asked
/// for (DisplayUtils.ShowInlineMessage) while its page is the one shown.
/// </summary>
public partial class MessageHandler : ObservableObject
{
    [ObservableProperty]
    public partial string Title { get; set; }

    [ObservableProperty]
    public partial string Text { get; set; }

    [ObservableProperty]
    public partial MessageWidgetType Type { get; set; }

    [ObservableProperty]
    public partial bool IsVisible { get; set; }

    /// <summary>
    /// Listens for inline messages; only the page being shown listens.
    /// </summary>
    public void Attach()
    {
        InternalCommunicationUtil.Handle<ShowInlineMessageEvent>(this, message => Show(message.Value));
        InternalCommunicationUtil.Handle<HideInlineMessageEvent>(this, _ => Hide());
    }

    public void Detach()
    {
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    public void Show(IControllerResult result)
    {
        Show(result?.Title, result?.Message, result?.WidgetType ?? MessageWidgetType.ERROR);
    }

    public void Show(string title, string text, MessageWidgetType type)
    {
        Title = title;
        Text = text;
        Type = type;
        IsVisible = !string.IsNullOrEmpty(text);
    }

    public void Hide()
    {
        IsVisible = false;
        Title = null;
        Text = null;
    }
}
