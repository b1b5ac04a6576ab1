namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Page lifecycle events passed down to hosted elements.
    /// </summary>
    public interface IElementParentPageEvent
    {
        /// <summary>
        /// Page has been activated also after a child pop operation
        /// </summary>
        void PageActivatedAfterChildPop();
        /// <summary>
        /// Whole page and element are being destroyed (can happen !!)
        /// </summary>
        void PageDestroyed();
        /// <summary>
        /// Tell element that page is activated and fully loaded
        /// </summary>
        void AppearedHook();
    }
}
