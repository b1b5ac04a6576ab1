/*
 * Lists initiate outcomes; Unknown = 0 is the default of an unset value.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results
{
    public enum InitiateMobilePaymentResult
    {
        Unknown,
        Initiating,
        InitiateError,
        /// <summary>
        /// Values 3 to 6 are validation errors, two for the amount and two for the description.
        /// </summary>
        ValidationErrorAmountTooLow,
        ValidationErrorAmountTooHigh,
        ValidationErrorDescriptionTooLong,
        ValidationErrorDescriptionInvalidCharacters
    }
}
