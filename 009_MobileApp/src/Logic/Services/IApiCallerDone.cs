/*
 * Receives the outcome of a waited API call, whether completed, failed, invalid or successful, and
 * supplies an alternative web page URI.
 */
using Microsoft.Maui.Storage;

namespace MobileApp.Logic.Services;

public interface IApiCallerDone
{
    void TaskDone(CallerWaiting callerWaiting, object result, Exception? raisedException);

    void CallInvalidResult(CallerWaiting callerWaiting, object result);

    void CallResultOk(CallerWaiting callerWaiting, object result);

    Uri AlternativeWebpage(CallerWaiting callerWaiting);
}
