/*
 * Binds the page's OpenNewCardConfirmationInteraction property to the view model's property of the
 * same name, and rebuilds that binding each time UpdateBindings runs. When the bound interaction
 * changes, the property-changed callback moves the Requested handler from the old interaction to
 * the new one, so only the current interaction drives the page. Raising Requested starts
 * BstNewCardConfirmation.OpenSheet on a thread-pool task without awaiting it.
 */
using MobileApp.Shared.ViewModels.Cards.NewCard;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Views.Phone.Login;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RequestNewCardPage : BaseContentPage
{
    public static readonly BindableProperty OpenNewCardConfirmationInteractionProperty =
        BindableProperty.Create(
            propertyName: nameof(OpenNewCardConfirmationInteraction),
            returnType: typeof(IInteraction),
            declaringType: typeof(RequestNewCardPage),
            propertyChanged: OnOpenNewCardConfirmationInteractionPropertyChanged
        );

    /// <summary>
    /// Event to let the bottom sheet slide in
    /// </summary>
    public IInteraction OpenNewCardConfirmationInteraction
    {
        get => (IInteraction)GetValue(OpenNewCardConfirmationInteractionProperty);
        set => SetValue(OpenNewCardConfirmationInteractionProperty, value);
    }
    
    /// <summary>
    /// Constructor for <see cref="RequestNewCardPage"/>
    /// </summary>
    public RequestNewCardPage()
    {
        InitializeComponent();
    }

    /// <inheritdoc />
    protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
    {
        // Only ContentContainer is handed to the base page as the element to hide while the bottom
        // sheet is shown.
        return
        [
            ContentContainer
        ];
    }

    /// <inheritdoc />
    protected override void UpdateBindings()
    {
        base.UpdateBindings();

        // Removing the existing binding first keeps repeated calls from stacking bindings, and the
        // new one takes the current BindingContext as its source.
        RemoveBinding(OpenNewCardConfirmationInteractionProperty);
        SetBinding(
            targetProperty: OpenNewCardConfirmationInteractionProperty,
            binding: new Binding
            {
                Source = BindingContext,
                Path = nameof(RequestNewCardViewModel.OpenNewCardConfirmationInteraction)
            });
    }

    /// <summary>
    /// Updates the observing of <see cref="OpenNewCardConfirmationInteraction"/>
    /// </summary>
    private static void OnOpenNewCardConfirmationInteractionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The callback is static, so the page instance is recovered from the bindable argument.
        if (bindable is not RequestNewCardPage view)
        {
            return;
        }

        // Unsubscribing from the old interaction stops a replaced view model's interaction from
        // still opening the sheet on this page.
        if (oldValue is IInteraction oldInteraction)
        {
            oldInteraction.Requested -= view.OnOpenNewCardConfirmation;
        }

        if (newValue is IInteraction newInteraction)
        {
            newInteraction.Requested += view.OnOpenNewCardConfirmation;
        }
    }

    /// <summary>
    /// Opens up the new card confirmation bottom sheet
    /// </summary>
    private void OnOpenNewCardConfirmation(object? sender, EventArgs e)
    {
        // The returned task is discarded, so the handler returns at once and does not wait for the
        // sheet to open.
        _ = Task.Run(BstNewCardConfirmation.OpenSheet).ConfigureAwait(false);
    }
}
