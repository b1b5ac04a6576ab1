namespace MobileApp.Logic.Service
{
    using System;

    /// <summary>
    /// Task done or not with an api call
    /// </summary>
    public interface IApiCallerDone
    {
        /// <summary>
        /// Tasks are done
        /// </summary>
        /// <param name="callerWaiting">The caller waiting.</param>
        /// <param name="result">The result of task.</param>
        /// <param name="raisedException">Raised excpetion in the tasks</param>
        void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException);

        /// <summary>
        /// Upon final use of the result, if the category is not OK it will give us the option to do something with specific messages.
        /// </summary>
        /// <param name="callerWaiting">The caller waiting.</param>
        /// <param name="result">The result of task.</param>
        void CallInvalidResult(CallerWaiting callerWaiting, object result);

        /// <summary>
        /// Calls the result ok.
        /// </summary>
        /// <param name="callerWaiting">The caller waiting.</param>
        /// <param name="result">The result.</param>
        void CallResultOk(CallerWaiting callerWaiting, object result);

        /// <summary>
        /// Specifies an alternative webpage from result to open a secondary infos
        /// </summary>
        /// <param name="callerWaiting">The caller waiting.</param>
        /// <returns>An alternative webpage from result to open</returns>
        System.Uri AlternativeWebpage(CallerWaiting callerWaiting);
    }
}
