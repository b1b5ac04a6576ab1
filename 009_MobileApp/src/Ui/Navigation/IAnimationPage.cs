using MobileApp.Common.Enums;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// Interface to have control on page state for animation purpose
    /// </summary>
    public interface IAnimationPage
    {
        /// <summary>
        /// Page animation type, when page is poped
        /// </summary>
        /// <value>PageAnimationType</value>
        PageAnimationType PageAnimationType { get; }
        /// <summary>
        /// Method call before page is going to be poped, to allow blocking, or check before pop
        /// </summary>
        /// <returns>bool true if OK, and let pop going, false otherwose</returns>
        bool OnPopAllowed();
        /// <summary>
        /// OnPopAllowed can stop a pop before it happens. The members below cover a back that can
        /// be cancelled and the hidden and destroyed states.
        /// </summary>
        bool CancellableBack();
        /// <summary>
        /// Hidden and destroyed are reported separately, so a hidden page may still come back.
        /// </summary>
        void PageStateChangedHidden();
        void PageStateChangedDestroyed();
    }
}
