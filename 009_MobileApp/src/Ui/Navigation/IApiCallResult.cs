using System;
using MobileApp.Logic.Services;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// FOR APPLICATION MENU TAB ONLY!!!
    /// Receive APIcall Result
    /// </summary>
    public interface IApiCallResult
    {
        /// <summary>
        /// Tell tab that and api call has been done
        /// </summary>
        /// <param name="callerWaiting"></param>
        /// <param name="result"></param>
        /// <param name="isCallValid"></param>
        public void ApiCallResult(CallerWaiting callerWaiting, Object result, bool isCallValid);
    }
}
