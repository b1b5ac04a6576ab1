namespace WelvaVan.DataObjects.Enums
{
	/// <summary>
	/// Used to determine what to do with a timer (action such as a stop)
	/// </summary>
    public enum TimerStopAction
	{
        /// <summary>
        /// No action needed
        /// </summary>
        None = 0,

		/// <summary>
		/// Delete the timer
		/// </summary>
		Delete = 1,

		/// <summary>
		/// Cancel the timer
		/// </summary>
		Cancel = 2,

		/// <summary>
		/// Then end the current timer
		/// </summary>
		TimerStopTerminate = 3,

		/// <summary>
		/// Then to change the project
		/// </summary>
		TimerStopChangeProject = 4,

		/// <summary>
		/// .. or jump to a new period op afternoon or morning
		/// </summary>
		TimerStopNewPeriod = 5,

		/// <summary>
		/// Or change an inital timer time and stop at the same time
		/// </summary>
		TimerStopTerminateAndModify = 6
	}
}
