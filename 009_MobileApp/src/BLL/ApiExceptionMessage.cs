/*
 * Holds two strings describing an API error: the exception message and its reason.
 */
namespace MobileApp.BLL
{
    public class ApiExceptionMessage
    {
        public string ExceptionMessage { get; set; }
        public string Reason { get; set; }
    }
}
