/*
 * Registers a two-way bindable property that lets the replace-card page hold an IInteraction and
 * react through a change callback whenever its value changes.
 */
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.ViewModels.Cards.NewCard;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

public partial class ReplaceCardPage : BaseContentPage
{
    /// <summary>
    /// TwoWay mode sends a value set on the page back to the bound source, and the property stays
    /// null until a binding or setter supplies an interaction.
    /// </summary>
    public static readonly BindableProperty OpenReplaceCardConfirmationInteractionProperty =
        BindableProperty.Create(
            "OpenReplaceCardConfirmationInteraction",
            typeof(IInteraction),
            typeof(ReplaceCardPage),
            null,
            BindingMode.TwoWay,
            null,
            OnOpenReplaceCardConfirmationInteractionPropertyChanged);
}
