using Microsoft.Maui;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Interface for the full view content element plugin
    /// </summary>
    public interface IViewElementChild
    {
        #region Actions
        // ==================================
        // Actions
        // ==================================
        /// <summary>
        /// Fct called by parent when scroll is done on the parent content page
        /// </summary>
        public void ScrollViewScrolled();

        /// <summary>
        /// Set height (see HeightToApply)
        /// </summary>
        public bool HeightMustBeApplied();

        /// <summary>
        /// Return the height available for the child
        /// </summary>
        public int HeightToApply();

        /// <summary>
        /// Parent page became active again, for example after a child pop.
        /// </summary>
        public void ParentActivatedAgain();
        #endregion Actions
    }
}
