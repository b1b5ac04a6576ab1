/*
 * Three integer timing settings for user activity checks, filled through the three-argument
 * constructor or the setters, with a readable ToString.
 */
namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class UserActivityCheckerParameters
    {
        public int AlertTimerStart { get; set; }

        public int UserInactiveTimeSpan { get; set; }

        public int KeepSessionAliveTimeSpan { get; set; }
        /// <summary>
        /// Leaves all three values at 0 for callers that set them afterwards.
        /// </summary>
        public UserActivityCheckerParameters()
        {

        }
        public UserActivityCheckerParameters(int alertTimerStart, int userInactiveTimeSpan, int keepSessionAliveTimeSpan)
        {
            AlertTimerStart = alertTimerStart;
            UserInactiveTimeSpan = userInactiveTimeSpan;
            KeepSessionAliveTimeSpan = keepSessionAliveTimeSpan;
        }

        /// <summary>
        /// For (60, 300, 120) this returns "AlertTimerStart: 60, UserInactiveTimeSpan: 300,
        /// KeepSessionAliveTimeSpan: 120".
        /// </summary>
        public override string ToString()
        {
            return $"AlertTimerStart: {AlertTimerStart}, " +
                $"UserInactiveTimeSpan: {UserInactiveTimeSpan}, " +
                $"KeepSessionAliveTimeSpan: {KeepSessionAliveTimeSpan}";
        }
    }
}
