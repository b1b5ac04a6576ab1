using System.Windows.Input;

namespace MobileApp.Shared.Mvvm;

/// <summary>
/// What a confirmation bottom sheet asks (ConfirmationControl binds to it): the question, the
/// confirm button's look and what each answer does.
/// </summary>
public class BottomSheetConfirmation
{
    public string Title { get; init; }

    public string Info { get; init; }

    public string ConfirmText { get; init; }

    public Color ConfirmColor { get; init; }

    public string ConfirmIcon { get; init; }

    public ICommand ConfirmCommand { get; init; }

    public ICommand CancelCommand { get; init; }
}
