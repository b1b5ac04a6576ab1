namespace MobileApp.Shared.ViewControls.Registration;

/// <summary>
/// The entry of an activation code (FormatType "Subscription" or "Installation"): digits only;
/// every change is told through NumberChanged with the digits typed.
/// </summary>
public class RegistrationNumberEntryControl : Entry
{
    public static readonly BindableProperty FormatTypeProperty =
        BindableProperty.Create(nameof(FormatType), typeof(string), typeof(RegistrationNumberEntryControl));

    public RegistrationNumberEntryControl()
    {
        Keyboard = Keyboard.Numeric;
        TextChanged += (_, e) =>
        {
            var digits = new string((e.NewTextValue ?? string.Empty).Where(char.IsAsciiDigit).ToArray());
            NumberChanged?.Invoke(this, digits);
        };
    }

    public event EventHandler<string> NumberChanged;

    public string FormatType { get => (string)GetValue(FormatTypeProperty); set => SetValue(FormatTypeProperty, value); }
}
