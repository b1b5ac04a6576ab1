
/*
 * Empty base class that request payloads such as CreateNotificationRequest and SendFormRequest
 * derive from.
 */
namespace MobileApp.DataObjects
{
    public class RequestBase
    {
    }
}
