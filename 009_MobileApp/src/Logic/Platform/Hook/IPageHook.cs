namespace MobileApp.Logic.Platform.Hook
{
    /// <summary>
    /// Interface for the page hook. This classes will be implemented for each device type.
    /// </summary>
    /// <remarks>
    /// Some appearing and disappearing on the TelmeRix page are done on specific elements (navigation like). This classes will be implemented for each device type to work on "native page" like behaviour
    /// </remarks>
    public interface IPageHook
    {
        #region --- Methods ---

        /// <summary>
        /// Actions on appearing de la page / fenêtre de l'application.
        /// </summary>
        void OnAppearing(bool isModal);

        /// <summary>
        /// Actions on disappearing de la page / fenêtre de l'application.
        /// </summary>
        void OnDisappearing();

        #endregion
    }
}
