/*
 * Declares the view model contract: a MessageHandler, Reset, a bottom sheet confirmation whose
 * cancel callback, confirm text, color and icon default to null, and an async close.
 */
using MobileApp.Shared.Mvvm;

namespace MobileApp.Shared.ViewModels;

public interface IViewModel
{
    MessageHandler MessageHandler { get; }

    void Reset();

    void RequestBottomSheetConfirmation(string title, string info, Action confirmCallback, Action cancelCallback = null, string confirmText = null, Color confirmColor = null, string confirmIcon = null);

    Task CloseBottomSheet(Page page = null);
}
