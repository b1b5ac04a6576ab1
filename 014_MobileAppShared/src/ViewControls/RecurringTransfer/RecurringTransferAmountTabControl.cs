/*
 * Controls for the standing-order screens: an amount editor with two tabs, for a fixed amount or
 * for everything above the amount; an icon chosen by the kind of action summarised; and rows for
 * picking a schedule. The amount editor pushes its two bindable properties into an inner tab
 * control and amount control and copies their changes back out, so both two-way bindings see edits
 * made in either place. Schedule rows show a radio mark driven by IsSelected, and the
 * every-so-many variant adds a short numeric entry whose focus runs a command.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.Transfer;

namespace MobileApp.Shared.ViewControls.RecurringTransfer;

/// <summary>
/// The amount of a standing order: a fixed amount, or everything above the amount (two tabs).
/// </summary>
public class RecurringTransferAmountTabControl : VerticalStackLayout
{
    /// <summary>
    /// Two-way by default and starting at zero; each new value is pushed into the inner amount
    /// control.
    /// </summary>
    public static readonly BindableProperty AmountProperty =
        BindableProperty.Create(nameof(Amount), typeof(decimal), typeof(RecurringTransferAmountTabControl), 0m, BindingMode.TwoWay, propertyChanged: (b, _, n) => ((RecurringTransferAmountTabControl)b)._amount.Amount = (decimal)n);

    /// <summary>
    /// Defaults to true, meaning the fixed-amount tab; each new value is pushed into the tab
    /// control as Tab1Selected.
    /// </summary>
    public static readonly BindableProperty AmountFixedSelectedProperty =
        BindableProperty.Create(nameof(AmountFixedSelected), typeof(bool), typeof(RecurringTransferAmountTabControl), true, BindingMode.TwoWay, propertyChanged: (b, _, n) => ((RecurringTransferAmountTabControl)b)._tabs.Tab1Selected = (bool)n);

    private readonly Common.ListTabControl _tabs = new() { Tab1LabelText = AppResources.account_detail_action_recurring_transfer_overview_fixed_amount, Tab2LabelText = AppResources.account_detail_action_recurring_transfer_overview_above_amount };
    private readonly AmountControl _amount = new();

    public RecurringTransferAmountTabControl()
    {
        Spacing = 8;
        Children.Add(_tabs);
        Children.Add(_amount);
        // Only Tab1Selected is watched, so AmountFixedSelected is true exactly when the first tab
        // is chosen and false for the second.
        _tabs.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(Common.ListTabControl.Tab1Selected))
            {
                AmountFixedSelected = _tabs.Tab1Selected;
            }
        };
        // Copies typed amounts out to Amount; an Amount set from outside reaches _amount through
        // the property callback instead.
        _amount.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(AmountControl.Amount))
            {
                Amount = _amount.Amount;
            }
        };
    }

    public decimal Amount { get => (decimal)GetValue(AmountProperty); set => SetValue(AmountProperty, value); }

    public bool AmountFixedSelected { get => (bool)GetValue(AmountFixedSelectedProperty); set => SetValue(AmountFixedSelectedProperty, value); }

    /// <summary>
    /// The new modifier hides the inherited Unfocus, so only a call made through this type reaches
    /// the amount control; a call through a base-class reference runs the inherited version on this
    /// layout.
    /// </summary>
    public new void Unfocus() => _amount.Unfocus();
}

/// <summary>
/// The icon of the action on a standing order the summary is about (create, change, pause, resume, delete).
/// </summary>
public class RecurringTransferSummaryIconControl : Common.TintedImage
{
    /// <summary>
    /// Delete and Pause get their own icons; every other action, and null, shows the loop icon. The
    /// callback runs only on a change, so Source stays unset until ActionType is first given a
    /// value.
    /// </summary>
    public static readonly BindableProperty ActionTypeProperty =
        BindableProperty.Create(nameof(ActionType), typeof(Models.Accounts.Details.Actions.RecurringTransfers.RecurringTransferActionType?), typeof(RecurringTransferSummaryIconControl),
            propertyChanged: (b, _, n) => ((RecurringTransferSummaryIconControl)b).Source = n switch
            {
                Models.Accounts.Details.Actions.RecurringTransfers.RecurringTransferActionType.Delete => "icon_trash",
                Models.Accounts.Details.Actions.RecurringTransfers.RecurringTransferActionType.Pause => "icon_pause",
                _ => "icon_arrow_loop"
            });

    public RecurringTransferSummaryIconControl()
    {
        WidthRequest = 48;
        HeightRequest = 48;
    }

    public Models.Accounts.Details.Actions.RecurringTransfers.RecurringTransferActionType? ActionType
    {
        get => (Models.Accounts.Details.Actions.RecurringTransfers.RecurringTransferActionType?)GetValue(ActionTypeProperty);
        set => SetValue(ActionTypeProperty, value);
    }
}

/// <summary>
/// One schedule to choose: its label, marked when chosen.
/// </summary>
public class FrequencyControl : Grid
{
    public static readonly BindableProperty LabelTextProperty =
        BindableProperty.Create(nameof(LabelText), typeof(string), typeof(FrequencyControl), propertyChanged: (b, _, n) => ((FrequencyControl)b).Label.Text = (string)n);

    /// <summary>
    /// The mark starts with the unselected icon to match the false default, because the callback
    /// does not run until the value changes.
    /// </summary>
    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(FrequencyControl), false, propertyChanged: (b, _, n) => ((FrequencyControl)b)._mark.Source = (bool)n ? "icon_radio_selected" : "icon_radio");

    protected readonly Label Label = new() { FontSize = 16, VerticalOptions = LayoutOptions.Center };
    private readonly Common.TintedImage _mark = new() { Source = "icon_radio", WidthRequest = 20, HeightRequest = 20 };

    public FrequencyControl()
    {
        Padding = new Thickness(0, 12);
        ColumnSpacing = 8;
        // The third column stays empty here; FrequencyEveryXControl puts its entry there.
        ColumnDefinitions = [new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto)];
        this.Add(_mark, 0);
        this.Add(Label, 1);
    }

    public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }

    public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
}

/// <summary>
/// A schedule of every so many weeks or months: the number is typed, and focusing it chooses the schedule.
/// </summary>
public class FrequencyEveryXControl : FrequencyControl
{
    /// <summary>
    /// Kept as a string because it holds the entry's raw text; two-way by default, so typing
    /// reaches the bound source.
    /// </summary>
    public static readonly BindableProperty AmountProperty =
        BindableProperty.Create(nameof(Amount), typeof(string), typeof(FrequencyEveryXControl), defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, _, n) => ((FrequencyEveryXControl)b)._entry.Text = (string)n);

    public static readonly BindableProperty EntryFocusedCommandProperty =
        BindableProperty.Create(nameof(EntryFocusedCommand), typeof(System.Windows.Input.ICommand), typeof(FrequencyEveryXControl));

    public static readonly BindableProperty EntryFocusedCommandParameterProperty =
        BindableProperty.Create(nameof(EntryFocusedCommandParameter), typeof(object), typeof(FrequencyEveryXControl));

    /// <summary>
    /// MaxLength 2 allows counts of at most two characters, such as 12; the text is passed on
    /// unparsed.
    /// </summary>
    private readonly Entry _entry = new() { Keyboard = Keyboard.Numeric, MaxLength = 2, WidthRequest = 56 };

    public FrequencyEveryXControl()
    {
        this.Add(_entry, 2);
        // Each change writes Amount, whose callback sets the same text back into the entry;
        // because the value is equal, no further TextChanged follows.
        _entry.TextChanged += (_, e) => Amount = e.NewTextValue;
        _entry.Focused += (_, _) =>
        {
            // Runs EntryFocusedCommand with EntryFocusedCommandParameter only when CanExecute
            // allows it; without a command, focusing the entry does nothing more.
            if (EntryFocusedCommand?.CanExecute(EntryFocusedCommandParameter) == true)
            {
                EntryFocusedCommand.Execute(EntryFocusedCommandParameter);
            }
        };
    }

    public string Amount { get => (string)GetValue(AmountProperty); set => SetValue(AmountProperty, value); }

    public System.Windows.Input.ICommand EntryFocusedCommand { get => (System.Windows.Input.ICommand)GetValue(EntryFocusedCommandProperty); set => SetValue(EntryFocusedCommandProperty, value); }

    public object EntryFocusedCommandParameter { get => GetValue(EntryFocusedCommandParameterProperty); set => SetValue(EntryFocusedCommandParameterProperty, value); }
}
