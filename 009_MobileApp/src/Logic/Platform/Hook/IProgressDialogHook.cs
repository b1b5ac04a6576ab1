namespace MobileApp.Logic.Platform.Hook
{
    using System;

    /// <summary>
    /// Allow to show a progress dialog with percentage if set
    /// </summary>
    public interface IProgressDialogHook
    {
        /// <summary>
        /// Occurs when user is hiding the dialog
        /// </summary>
        event EventHandler<EventArgs> Cancelled;

        /// <summary>
        /// Shows the native progress dialog. If indeterminate, 
        /// then a rotating spinner will be display, otherwise a progress bar will show
        /// allowCancel display a cancel button - action on it is done in Platform.
        /// CurrentProgress allows to display percentage if a max > 0 is defined.
        /// </summary>
        void Show(string title, string message, bool indeterminate, bool allowCancel);

        /// <summary>
        /// Displays the labels from dialog.
        /// </summary>
        void DisplayLabels(string title, string message);

        /// <summary>
        /// Hides the native progress dialog.
        /// </summary>
        void Hide();

		/// <summary>
		/// Resumes the progress dialog (on android hide and display it another time).
		/// </summary>
		void Resume();

        /// <summary>
        /// Defines the CurrentProgress - if Max > 0, then display the percentage in Android as title
        /// </summary>
        /// <param name="current">Current count</param>
        /// <param name="max">Max count</param>
        void CurrentProgress(int current, int max);
    }
}
