/*
 * On iOS, the page re-lays out a spacer whenever the expenses control finishes loading or the card
 * manager reports fresh real-time credit card info. It also binds an interaction from the view
 * model so that a request from it opens the temporary credit limit sheet.
 * GetElementsToHideBehindBottomSheet names the scroll view to hide while a bottom sheet is open.
 */
using MobileApp.Shared.ViewControls.Card;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Mvvm;
using DrameLix.Util;
using MobileApp.Shared.Events;
using MobileApp.Shared.Utils;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions.CreditCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CreditCardLimitsPage : BaseContentPage
{
    public IInteraction OpenTemporaryLimitOverrideInteraction
    {
        get => (IInteraction)GetValue(OpenTemporaryLimitOverrideInteractionProperty);
        set => SetValue(OpenTemporaryLimitOverrideInteractionProperty, value);
    }

    public CreditCardLimitsPage()
    {
        InitializeComponent();
        if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
        {
            ExpensesControl.EwlExpensesLoaded += ResizeWhitespace;
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
        {
            // Subscribed on appearing and removed on disappearing, so the shared manager does not
            // keep calling into, and holding a reference to, a page that is off screen.
            DependencyUtils.GetDependency<ICardManager>().CreditCardRealtimeInfoFetched += ResizeWhitespace;
        }
    }

    protected override void OnDisappearing()
    {
        if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
        {
            DependencyUtils.GetDependency<ICardManager>().CreditCardRealtimeInfoFetched -= ResizeWhitespace;
        }
        base.OnDisappearing();
    }

    protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
    {
        return new Element[] { ContentScrollView };
    }

    protected override void UpdateBindings()
    {
        base.UpdateBindings();
        // The binding's Source is the BindingContext at the time of this call, so the old binding
        // is removed and a new one built against the current context.
        RemoveBinding(OpenTemporaryLimitOverrideInteractionProperty);
        SetBinding(OpenTemporaryLimitOverrideInteractionProperty, new Binding
        {
            Source = BindingContext,
            Path = nameof(OpenTemporaryLimitOverrideInteraction)
        });
    }

    private static void OnOpenTemporaryLimitOverrideInteractionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not CreditCardLimitsPage page)
        {
            return;
        }

        // The Requested handler moves from the old interaction to the new one, so only the
        // interaction now bound can open the sheet.
        if (oldValue is IInteraction oldInteraction)
        {
            oldInteraction.Requested -= page.OnOpenTemporaryLimitOverride;
        }

        if (newValue is IInteraction newInteraction)
        {
            newInteraction.Requested += page.OnOpenTemporaryLimitOverride;
        }
    }

    private void OnOpenTemporaryLimitOverride(object sender, EventArgs e)
    {
        // The sheet is opened on a thread-pool task rather than inline in the Requested handler.
        Task.Run(BstTemporaryCreditLimit.OpenSheet);
    }

    private void ResizeWhitespace()
    {
        // Dispatched because both triggering events may be raised off the UI thread; removing and
        // re-adding Whitespace at column 0, row 1 forces the container to measure it again.
        Dispatcher.Dispatch(() =>
        {
            ContentContainer.Remove(Whitespace);
            ContentContainer.Add(Whitespace, 0, 1);
        });
    }
}
