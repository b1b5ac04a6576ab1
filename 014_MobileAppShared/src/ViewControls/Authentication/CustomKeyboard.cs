/*
 * Draws a 3-by-4 number pad in code and sends each key press to a bound command. Digits 1 to 9
 * fill the top three rows. The bottom row holds a hidden biometric button, the 0 key and the erase
 * key. Every click goes through Run, which executes a command only when the keyboard is enabled
 * and the command accepts the parameter. The biometric button appears only once
 * BiometricAuthenticationType is set to a value.
 */
using System.Windows.Input;
using MobileApp.Shared.Models.Authentication;

namespace MobileApp.Shared.ViewControls.Authentication;

/// <summary>
/// The app's own number pad (PIN, card reader response): each key runs DigitEnteredCommand with its
/// digit, the erase key with Delete. With a BiometricAuthenticationType the empty key in the bottom
/// row asks for fingerprint or face instead (BiometricCommand).
/// </summary>
public class CustomKeyboard : Grid
{
    /// <summary>
    /// Sent as the command parameter by the erase key, so the bound command can tell an erase from
    /// a digit.
    /// </summary>
    public const string Delete = "delete";

    public static readonly BindableProperty DigitEnteredCommandProperty =
        BindableProperty.Create(nameof(DigitEnteredCommand), typeof(ICommand), typeof(CustomKeyboard));

    public static readonly BindableProperty BiometricCommandProperty =
        BindableProperty.Create(nameof(BiometricCommand), typeof(ICommand), typeof(CustomKeyboard));

    /// <summary>
    /// The callback shows the biometric button for any non-null type and hides it again when the
    /// type goes back to null.
    /// </summary>
    public static readonly BindableProperty BiometricAuthenticationTypeProperty =
        BindableProperty.Create(nameof(BiometricAuthenticationType), typeof(BiometricAuthenticationType?), typeof(CustomKeyboard),
            propertyChanged: (b, _, n) => ((CustomKeyboard)b)._biometric.IsVisible = n != null);

    private readonly Button _biometric;

    public CustomKeyboard()
    {
        ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition());
        RowDefinitions = new RowDefinitionCollection(new RowDefinition(), new RowDefinition(), new RowDefinition(), new RowDefinition());
        for (var digit = 1; digit <= 9; digit++)
        {
            // Places digits left to right, top to bottom: digit 5 goes to column (4 % 3) = 1, row
            // (4 / 3) = 1, the centre cell; digit 9 goes to column 2, row 2.
            this.Add(Key(digit.ToString()), (digit - 1) % 3, (digit - 1) / 3);
        }

        _biometric = new Button { Text = "biometric", IsVisible = false };
        // The biometric command always gets a null parameter.
        _biometric.Clicked += (_, _) => Run(BiometricCommand, null);
        this.Add(_biometric, 0, 3);
        this.Add(Key("0"), 1, 3);
        // The erase key is built like a digit key, so it sends Delete through DigitEnteredCommand.
        // Only its visible text is replaced afterwards.
        var erase = Key(Delete);
        erase.Text = "⌫";
        this.Add(erase, 2, 3);
    }

    public ICommand DigitEnteredCommand { get => (ICommand)GetValue(DigitEnteredCommandProperty); set => SetValue(DigitEnteredCommandProperty, value); }

    public ICommand BiometricCommand { get => (ICommand)GetValue(BiometricCommandProperty); set => SetValue(BiometricCommandProperty, value); }

    public BiometricAuthenticationType? BiometricAuthenticationType { get => (BiometricAuthenticationType?)GetValue(BiometricAuthenticationTypeProperty); set => SetValue(BiometricAuthenticationTypeProperty, value); }

    private Button Key(string value)
    {
        var key = new Button { Text = value };
        // Each key's lambda captures its own value, so the parameter stays fixed even when Text
        // changes later.
        key.Clicked += (_, _) => Run(DigitEnteredCommand, value);
        return key;
    }

    private void Run(ICommand command, object parameter)
    {
        // A null command, a disabled keyboard or a false CanExecute all make the click do nothing.
        if (IsEnabled && command?.CanExecute(parameter) == true)
        {
            command.Execute(parameter);
        }
    }
}
