using System;
using System.Threading.Tasks;
using MobileApp.Helpers;
using MobileApp.Models.Internal;

namespace MobileApp.Services.Base
{
    /// <summary>
    /// Base of the app services: repository calls run on a pool thread, every failure is written to
    /// the local log and thrown on to the caller.
    /// </summary>
    public abstract class ServiceBase
    {
        /// <param name="sendUnauthorizedMessage">
        /// When true (the default), a call the API refuses as unauthorized also sends
        /// UserUnauthorizedMessage, which takes the user back to the login page.
        /// </param>
        protected async Task<T> RunBackground<T>(Func<Task<T>> action, bool sendUnauthorizedMessage = true)
        {
            try
            {
                return await Task.Run(action);
            }
            catch (UnauthorizedException ex)
            {
                Logger.Log("Unauthorized API call", ex);
                if (sendUnauthorizedMessage)
                {
                    AppMessages.UserUnauthorizedMessage.Send();
                }
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log("API call failed", ex);
                throw;
            }
        }
    }
}
