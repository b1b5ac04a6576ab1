/*
 * Empty response type that, unlike the other responses, derives from no ResponseBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Watchdog.Response
{
    public class HandleWatchdogResponse
    {
    }
}
