using MobileApp.Ui.Customs;

namespace MobileApp.Ui.Elements
{
    /// <summary>
    /// Element that can be cleaned by the control panel
    /// </summary>
    public interface IElementCleanable
    {
        #region Actions
        // ==================================
        // Actions
        // ==================================
        /// <summary>
        /// Clean it self
        /// </summary>
        public void ParentDisposed();
        #endregion Actions
    }
}
