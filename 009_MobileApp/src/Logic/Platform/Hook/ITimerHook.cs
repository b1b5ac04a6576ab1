namespace MobileApp.Logic.Platform.Hook
{
    using System;

    /// <summary>
    /// Small interface for timers
    /// </summary>
    public interface ITimerHook
    {
        /// <summary>
        /// Gets or sets the timer complete action.
        /// </summary>
        /// <value>
        /// The timer completed.
        /// </value>
        Action TimerCompleted { get; set; }

        /// <summary>
        /// Starts the timer with a specifed time.
        /// </summary>
        /// <param name="time">The time</param>
        void StartTimer(double time);

        /// <summary>
        /// Stops the timer.
        /// </summary>
        void StopTimer();

        /// <summary>
        /// Determines whether the timer is running.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the timer is running; otherwise, <c>false</c>.
        /// </returns>
        bool IsTimerRunning();
     }
}
