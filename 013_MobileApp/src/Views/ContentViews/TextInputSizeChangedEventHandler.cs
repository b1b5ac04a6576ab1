/*
 * Signature for size-change notifications from a text input, carrying only the sender.
 */
namespace MobileApp.Views.ContentViews
{
    public delegate void TextInputSizeChangedEventHandler(object sender);
}
