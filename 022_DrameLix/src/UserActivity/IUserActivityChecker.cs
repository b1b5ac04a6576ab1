/*
 * Declares a user inactivity monitor: callers report screen touches and sleep, set timing
 * parameters, and receive logout, inactivity and keep-alive events.
 */
namespace DrameLix.UserActivity;

public interface IUserActivityChecker
{
   event EventHandler? LogoutRequested;

   event EventHandler? UserHasBecomeInactive;

   event EventHandler? KeepSessionAlive;
   
   void UserTouchedScreen();

   void StartUserActivityChecker();

   void StopUserActivityChecker(bool isLogout = false);

   void SaveWentToSleepTime();

   bool IsLogoutNeededOnResume();

   bool WasRunningBeforeSleep();

   void UpdateParameters(int alertTimerStart, int userActivityIdleTimeout, int keepSessionAliveTimeSpan);

   void OnUserExitsApp();

   bool IsRunning();

   /// <summary>
   /// Each reset method here pairs with one of the three events above.
   /// </summary>
   void ResetEventKeepSessionAlive();

   void ResetEventUserHasBecomeInactive();

   void ResetEventLogoutRequested();
}
