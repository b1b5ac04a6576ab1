using MobileApp.Shared.Localization;

namespace MobileApp.Shared.Processors;

/// <summary>
/// The rules of the security code (the PIN that opens the private key): exactly five digits, not
/// one digit repeated, not a run up or down (12345, 54321), not the old code, and typed twice alike.
/// </summary>
public class PasswordProcessor : IPasswordProcessor
{
    public int RequiredPasswordSize => 5;

    public PasswordValidatorResponse ValidatePassword(string password, string oldPassword = null)
    {
        if (string.IsNullOrEmpty(password) || password.Length < RequiredPasswordSize)
        {
            return Invalid(AppResources.password_validation_error_too_short);
        }

        if (password.Length > RequiredPasswordSize || !password.All(char.IsAsciiDigit) || IsWeak(password))
        {
            return Invalid(AppResources.password_validation_error_not_strong_enough);
        }

        if (oldPassword != null && password == oldPassword)
        {
            return Invalid(AppResources.password_validation_error_identical_to_old);
        }

        return new PasswordValidatorResponse { IsValid = true };
    }

    public PasswordValidatorResponse ValidatePasswordWithRepetition(string password, string repeatPassword)
    {
        var response = ValidatePassword(password);
        if (response.IsValid && password != repeatPassword)
        {
            return Invalid(AppResources.password_validation_error_different_repetition);
        }

        return response;
    }

    private static bool IsWeak(string digits)
    {
        var steps = digits.Zip(digits.Skip(1), (first, second) => second - first).Distinct().ToList();
        return steps.Count == 1 && (steps[0] == 0 || steps[0] == 1 || steps[0] == -1);
    }

    private static PasswordValidatorResponse Invalid(string message)
    {
        return new PasswordValidatorResponse { IsValid = false, ErrorMessage = message };
    }
}
