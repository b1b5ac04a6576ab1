namespace MobileApp.Logic.Platform.Hook
{
    using System;

    /// <summary>
    ///  Allows to catch event with a visible/invisible keyboard
    /// </summary>
    public interface IKeyboardHook
    {
        /// <summary>
        /// Allows to catch the KeyboardIsShown event
        /// </summary>
        /// <value>
        /// The keyboard is shown.
        /// </value>
        event EventHandler KeyboardIsShown;

        /// <summary>
        /// Allows to catch the KeyboardIsHidden event
        /// </summary>
        /// <value>
        /// The keyboard is hidden.
        /// </value>
        event EventHandler KeyboardIsHidden;
    }
}
