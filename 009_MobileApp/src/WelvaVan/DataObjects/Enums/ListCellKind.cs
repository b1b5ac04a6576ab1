namespace WelvaVan.DataObjects.Enums
{
	/// <summary>
	/// Used to identify which to add in a list (equals cell in the front)
	/// </summary>
    public enum ListCellKind
	{
		/// <summary>
		/// A time cell to indicate a working period
		/// </summary>
		Time = 0,

		/// <summary>
		/// An absence cell to indicate an interuption of the working day
		/// </summary>
		Absence = 1,

		/// <summary>
		/// A break cell to indicate a break in work
		/// </summary>
		Break = 2,

        /// <summary>
        /// An expense cell to indicate a work expense
        /// </summary>
        Expense = 3,

        /// <summary>
        /// An task cell to indicate a work task
        /// </summary>
        Task = 4
    }
}
