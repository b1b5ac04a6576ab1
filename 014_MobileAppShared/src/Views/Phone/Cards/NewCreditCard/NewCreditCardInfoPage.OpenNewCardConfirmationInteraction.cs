/*
 * Exposes a bindable property through which a binding source can supply the interaction for
 * opening the new-card confirmation, running a callback when the value changes.
 */
namespace MobileApp.Shared.Views.Phone.Cards.NewCreditCard;

public partial class NewCreditCardInfoPage : BaseContentPage
{
    #region OpenNewCardConfirmationInteraction

    /// <summary>
    /// One-way mode passes values only from the binding source to the page.
    /// </summary>
    public static readonly BindableProperty OpenNewCardConfirmationInteractionProperty = BindableProperty.Create(
        nameof(OpenNewCardConfirmationInteraction),
        typeof(Mvvm.IInteraction),
        typeof(NewCreditCardInfoPage),
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnOpenNewCardConfirmationInteractionPropertyChanged);

    public Mvvm.IInteraction OpenNewCardConfirmationInteraction
    {
        // Returns null until a value is set or bound.
        get => (Mvvm.IInteraction)GetValue(OpenNewCardConfirmationInteractionProperty);
        set => SetValue(OpenNewCardConfirmationInteractionProperty, value);
    }
    #endregion OpenNewCardConfirmationInteraction
}
