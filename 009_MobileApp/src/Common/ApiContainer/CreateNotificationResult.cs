/*
 * Result of creating a notification; holds only the errors and warnings of CallBase.
 */
namespace MobileApp.Common.ApiContainer
{
    public class CreateNotificationResult : CallBase
    {
    }
}
