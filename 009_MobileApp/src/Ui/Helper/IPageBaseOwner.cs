/*
 * Declares four hooks, each taking a CallerWaiting: handlers for invalid and successful results, a
 * lookup for an alternative page URI, and a boolean for notifying the user on network failure.
 */
using MobileApp.Logic.Service;
using System;
namespace MobileApp.Ui.Helper
{
	public interface IPageBaseOwner
	{
		void CallInvalidResult(CallerWaiting callerWaiting, object result);
		void CallResultOk(CallerWaiting callerWaiting, object result);
		Uri AlternativeWebpage(CallerWaiting callerWaiting);
		bool NotifyUserOnNetworkFail(CallerWaiting callerWaiting);
	}
}
