/*
 * Wraps a single request string in one object, with no parsing or checks.
 */
using MobileApp.Repository.MobileApp;

namespace MobileApp.Model
{
    public class WCFRequest
    {
        public string Request { get; set; }
    }
}
