/*
 * Lists retrieve outcomes; the four InvalidData values, 3 to 6, separate missing, doubled,
 * unrecognised and unsupported input.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results
{
    public enum RetrieveMobilePaymentResult
    {
        Unknown,
        Retrieving,
        RetrieveError,
        InvalidDataMissing,
        InvalidDataBothPresent,
        InvalidDataNotRecognised,
        InvalidDataNotSupported
    }
}
