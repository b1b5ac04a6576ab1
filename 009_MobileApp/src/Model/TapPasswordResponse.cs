/*
 * Password change result with status, code and message; its data object, DataResponseTap, declares
 * no members.
 */
namespace MobileApp.Model
{
    public class TapPasswordResponse
    {
        public bool status { get; set; }
        public int statusCode { get; set; }
        public string message { get; set; }
        public DataResponseTap data { get; set; }
    }

    public class DataResponseTap
    {
    }
}
