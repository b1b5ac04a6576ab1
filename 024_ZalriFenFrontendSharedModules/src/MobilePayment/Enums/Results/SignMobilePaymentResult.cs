/*
 * Lists signing outcomes from Unknown = 0 through PaymentNotFound = 5, including two amount
 * validation errors.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results
{
    public enum SignMobilePaymentResult
    {
        Unknown,
        Signing,
        SigningError,
        ValidationErrorAmountTooLow,
        ValidationErrorAmountTooHigh,
        PaymentNotFound
    }
}
