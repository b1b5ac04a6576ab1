using Microsoft.Maui.Controls;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Screen orientation settings common to pages
    /// </summary>
    public interface IPageCommon
    {
        /// <value>
        /// Property <c>SupportLandscape</c> The screen can be shown in landscape
        /// </value>
        public bool SupportLandscape { get; set; }
        /// <summary>
        /// Forces landscape display, not just allowing it as SupportLandscape does.
        /// </summary>
        public bool ForceLandscape { set; get; }
    }
}
