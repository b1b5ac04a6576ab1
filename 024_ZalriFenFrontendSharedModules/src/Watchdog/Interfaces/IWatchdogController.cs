using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Watchdog.Request;
using ZalriFen.Frontend.Shared.Modules.Watchdog.Response;

namespace ZalriFen.Frontend.Shared.Modules.Watchdog.Interfaces
{
    //------------------------------------------------------------------------
    // INTERFACE IWatchdogController
    //------------------------------------------------------------------------
    public interface IWatchdogController : IController
    {
        /// <summary>
        /// HandleWatchdog
        /// </summary>
        Task<HandleWatchdogResponse> HandleWatchdog(HandleWatchdogRequest request);
    }
}
