/*
 * Defines two transfer inputs that are built in code. AmountControl puts a euro sign beside a
 * numeric Entry and keeps the entry text and the two-way bindable Amount in step. Typing parses
 * the text into Amount. A new Amount is written back to the text only when it differs from what
 * the text already parses to, so the two handlers never rewrite each other in a loop.
 * IbanInputControl adds an error label to an InputControl and passes its entry's focus changes on
 * as commands that carry the current ValueText.
 */
using System.Globalization;
using System.Windows.Input;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.ViewControls.Transfer;

/// <summary>
/// The amount of a transfer, typed in euro (comma or point as decimal separator); the keyboard's
/// return (or leaving the field) runs FinalizeInputCommand.
/// </summary>
public class AmountControl : HorizontalStackLayout
{
    public static readonly BindableProperty AmountProperty =
        BindableProperty.Create(nameof(Amount), typeof(decimal), typeof(AmountControl), 0m, BindingMode.TwoWay, propertyChanged: (b, _, n) => ((AmountControl)b).ShowAmount((decimal)n));

    public static readonly BindableProperty FinalizeInputCommandProperty =
        BindableProperty.Create(nameof(FinalizeInputCommand), typeof(ICommand), typeof(AmountControl));

    public AmountControl()
    {
        Spacing = 8;
        HorizontalOptions = LayoutOptions.Center;
        Children.Add(new Label { Text = "€", FontSize = 32, VerticalOptions = LayoutOptions.Center });
        Children.Add(Entry);
        Entry.TextChanged += (_, e) =>
        {
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                Amount = 0;
            }
            else if (decimal.TryParse(e.NewTextValue.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) && amount >= 0)
            {
                // A comma is turned into a point before the invariant parse, so both separators
                // work. Rounding uses the default midpoint-to-even rule. For example, "12,345"
                // gives 12.34, and ShowAmount then sees the text parse to 12.345 and rewrites it
                // to "12,34".
                Amount = Math.Round(amount, 2);
            }
            else
            {
                // Text that fails to parse or is negative (NumberStyles.Number accepts a leading
                // minus) is undone. The previous text is put back, and Amount keeps its value.
                Entry.Text = e.OldTextValue;
            }
        };
        Entry.Completed += (_, _) => FinishInput();
        Entry.Unfocused += (_, _) => FinishInput();
    }

    public Entry Entry { get; } = new() { Keyboard = Keyboard.Numeric, FontSize = 32, Placeholder = "0,00", MinimumWidthRequest = 120 };

    public decimal Amount { get => (decimal)GetValue(AmountProperty); set => SetValue(AmountProperty, value); }

    public ICommand FinalizeInputCommand { get => (ICommand)GetValue(FinalizeInputCommandProperty); set => SetValue(FinalizeInputCommandProperty, value); }

    /// <summary>
    /// Hides the inherited Unfocus so callers take the focus from the inner Entry.
    /// </summary>
    public new void Unfocus() => Entry.Unfocus();

    /// <summary>
    /// When the text already parses to the amount it is left alone, so "5,0" stays as typed when
    /// Amount is 5. Zero clears the text so the placeholder shows. Any other value is written with
    /// a comma and at most two decimals, so 7.5 becomes "7,5".
    /// </summary>
    private void ShowAmount(decimal amount)
    {
        var current = decimal.TryParse(Entry.Text?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var shown) ? shown : 0;
        if (current != amount)
        {
            Entry.Text = amount == 0 ? null : amount.ToString("0.##", CultureInfo.InvariantCulture).Replace('.', ',');
        }
    }

    private void FinishInput()
    {
        // The amount is the parameter of both CanExecute and Execute. If no command is bound, or
        // CanExecute is false, nothing happens.
        if (FinalizeInputCommand?.CanExecute(Amount) == true)
        {
            FinalizeInputCommand.Execute(Amount);
        }
    }
}

/// <summary>
/// A bank the account number input recognised.
/// </summary>
public interface IBankModel;

/// <summary>
/// The input of an account number (IBAN): its error under it, and commands when it gets and loses the focus.
/// </summary>
public class IbanInputControl : InputControl
{
    /// <summary>
    /// Setting the text also sets the label's visibility, so clearing ErrorText (null or empty)
    /// hides the label again.
    /// </summary>
    public static readonly BindableProperty ErrorTextProperty =
        BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(IbanInputControl), propertyChanged: (b, _, n) =>
        {
            var control = (IbanInputControl)b;
            control._error.Text = (string)n;
            control._error.IsVisible = !string.IsNullOrEmpty((string)n);
        });

    public static readonly BindableProperty FocusedCommandProperty =
        BindableProperty.Create(nameof(FocusedCommand), typeof(ICommand), typeof(IbanInputControl));

    public static readonly BindableProperty UnfocusedCommandProperty =
        BindableProperty.Create(nameof(UnfocusedCommand), typeof(ICommand), typeof(IbanInputControl));

    private readonly Label _error = new() { IsVisible = false, FontSize = 12 };

    public IbanInputControl()
    {
        _error.SetDynamicResource(Label.TextColorProperty, "Error-600");
        Children.Add(_error);
        Entry.Focused += (_, _) => Run(FocusedCommand);
        Entry.Unfocused += (_, _) => Run(UnfocusedCommand);
    }

    public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }

    public ICommand FocusedCommand { get => (ICommand)GetValue(FocusedCommandProperty); set => SetValue(FocusedCommandProperty, value); }

    public ICommand UnfocusedCommand { get => (ICommand)GetValue(UnfocusedCommandProperty); set => SetValue(UnfocusedCommandProperty, value); }

    /// <summary>
    /// Sends the text as it stands when the focus changes. Unbound commands are skipped, and so are
    /// commands whose CanExecute refuses that text.
    /// </summary>
    private void Run(ICommand command)
    {
        if (command?.CanExecute(ValueText) == true)
        {
            command.Execute(ValueText);
        }
    }
}
