/*
 * Turns a view model's interaction request into opening the replace-card confirmation bottom
 * sheet. Each binding update points a bindable property at the view model's interaction, and the
 * property-changed callback moves the Requested subscription from the old interaction to the new
 * one.
 */
using System.Collections;
using Microsoft.Maui.Controls.Shapes;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.ViewControls.BottomSheet;
using Microsoft.Maui.Layouts;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

public partial class ReplaceCardPage : BaseContentPage
{
    public static readonly BindableProperty OpenReplaceCardConfirmationInteractionProperty =
        BindableProperty.Create(nameof(OpenReplaceCardConfirmationInteraction), typeof(IInteraction), typeof(ReplaceCardPage), null, propertyChanged: OnOpenReplaceCardConfirmationInteractionPropertyChanged);
    
    public ReplaceCardPage()
    {
        InitializeComponent();
    }

    protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
    {
        return [ContentContainer];
    }

    protected override void UpdateBindings()
    {
        base.UpdateBindings();

        // Clearing the earlier binding first lets this rerun against a new BindingContext.
        RemoveBinding(OpenReplaceCardConfirmationInteractionProperty);

        SetBinding(OpenReplaceCardConfirmationInteractionProperty,
            new Binding
            {
                Source = BindingContext,
                Path = nameof(ViewModels.Cards.NewCard.ReplaceCardViewModel.OpenReplaceCardConfirmationInteraction)
            });
    }

    #region Public Properties

    public IInteraction? OpenReplaceCardConfirmationInteraction
    {
        get => (IInteraction?)GetValue(OpenReplaceCardConfirmationInteractionProperty);
        set => SetValue(OpenReplaceCardConfirmationInteractionProperty, value);
    }

    #endregion

    #region Private Methods

    private static void OnOpenReplaceCardConfirmationInteractionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The callback is static, so the page instance is recovered from bindable.
        if (bindable is not ReplaceCardPage that)
            return;

        // Unsubscribing from the replaced interaction stops it from still opening the sheet for
        // this page.
        if (oldValue is IInteraction oldInteraction)
            oldInteraction.Requested -= that.OnOpenReplaceCardConfirmation;

        if (newValue is IInteraction newInteraction)
            newInteraction.Requested += that.OnOpenReplaceCardConfirmation;
    }

    private void OnOpenReplaceCardConfirmation(object? sender, EventArgs e)
    {
        // The sheet opens on a thread-pool task that is not awaited, so the handler returns at
        // once.
        Task.Run(BstReplaceCardConfirmation.OpenSheet);
    }

    #endregion
}
