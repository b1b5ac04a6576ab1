/*
 * Declares one callback receiving the waiting caller, a result object and a validity flag.
 */
using MobileApp.Logic.Service;
namespace MobileApp.Ui.Helper
{
	public interface IApiCallResult
	{
		void ApiCallResult(CallerWaiting callerWaiting, object result, bool isCallValid);
	}
}
