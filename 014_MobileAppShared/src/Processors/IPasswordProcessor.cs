namespace MobileApp.Shared.Processors
{
    /// <summary>
    /// Password rules. ValidatePassword takes an optional old password so a change can be checked
    /// against it; the repetition check is a separate method.
    /// </summary>
    public interface IPasswordProcessor
    {
        /// <summary>
        /// Gets the required password size when initially creating one.
        /// </summary>
        int RequiredPasswordSize { get; }

        /// <summary>
        /// Validates a password, without repetition.
        /// </summary>
        PasswordValidatorResponse ValidatePassword(string password, string oldPassword = null);

        /// <summary>
        /// Validates a password, with repetition.
        /// </summary>
        PasswordValidatorResponse ValidatePasswordWithRepetition(string password, string repeatPassword);
    }
}
