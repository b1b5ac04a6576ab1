namespace MobileApp.Shared.Processors;

/// <summary>
/// The outcome of checking a new security code: valid, or the reason (a text to show) why not.
/// </summary>
public class PasswordValidatorResponse
{
    public bool IsValid { get; set; }

    public string ErrorMessage { get; set; }
}
