/*
 * Declares a public class in the utility namespace that has no members yet.
 */
namespace MobileApp.Utility
{
    public class HttpWebRequests
    {
    }
}
