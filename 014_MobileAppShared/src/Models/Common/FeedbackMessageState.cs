/*
 * Three feedback message states; Normal is 0 and so the default.
 */
namespace MobileApp.Shared.Models.Common
{
    public enum FeedbackMessageState
    {
        Normal,
        Success,
        Error
    }
}
