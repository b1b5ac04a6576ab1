/*
 * One warning from an API call: a numeric code and its message.
 */
namespace MobileApp.Common.ApiContainer
{
    public class CallWarningContainer
    {
        public int WarningCode { get; set; }

        public string WarningMessage { get; set; }
    }
}
