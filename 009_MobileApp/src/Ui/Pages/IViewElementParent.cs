using System;
using Microsoft.Maui.Controls;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Parent of elements which implement the IViewElementChild interface
    /// </summary>
    public interface IViewElementParent
    {
        #region Information
        // ==================================
        // Information
        // ==================================
        public int ParentElementId();

        /// <summary>
        /// Type code of the parent element.
        /// </summary>
        public int ParentElementType();

        /// <summary>
        /// Widest layout width available to children.
        /// </summary>
        public float MaximalWidth();
        #endregion Information

        #region Actions
        // ==================================
        // Actions
        // ==================================
        /// <summary>
        /// Tell the parent that a child has been loaded
        /// </summary>
        /// <param name="elementId"></param>
        public void ChildLoaded(int elementId);

        /// <summary>
        /// Whether the parent currently allows scrolling.
        /// </summary>
        public Boolean ScrollEnabled();

        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="indeterminate"></param>
        /// <param name="allowCancel"></param>
        public void ProgressDialogShow(string title, string message, Boolean indeterminate, Boolean allowCancel);

        /// <summary>
        /// Shows the progress dialog again after it was interrupted.
        /// </summary>
        public void ProgressDialogResume();

        /// <summary>
        /// Hides the progress dialog without dropping its labels.
        /// </summary>
        public void ProgressDialogHide();

        /// <param name="title"></param>
        /// <param name="message"></param>
        public void ProgressDialogDisplayLabels(string title, string message);

        /// <param name="current"></param>
        /// <param name="max"></param>
        public void ProgressDialogCurrentProgress(int current, int max);

        /// <summary>
        /// Include content within the view (mostly to set a method to action (relay command)
        /// </summary>
        public View ContentPrepared();
        #endregion Actions
    }
}
