namespace MobileApp
{
	using MobileApp.Logic.Platform.Hook;
    using System;

    /// <summary>
    /// Interface for the MediaPicker, allows the user to take a new image or use the device.
    /// This will open the native camera - so you must carefully check permissions.
    /// </summary>
    public interface IDeviceMediaPickerHook
    {
		/// <summary>
		/// Open the picker to select a picture (gallery) or take a picture (camera) 
		/// with the default values as a parameter.
		/// If both are called, the picture chooser will be prompt.
		/// </summary>
        /// <param name="imageAlreadyTaken">if set to <c>true</c> [image already taken].</param>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        /// <param name="multiplePickAllowed">if set to <c>true</c> [multiple pick allowed].</param>
        void TakeOrSelectPicture(bool imageAlreadyTaken = false, bool isReadOnly = false, bool multiplePickAllowed = false, int multiplePickMax = 1);

        /// <summary>
        /// Occurs when it has pick a picture
        /// </summary>
        event EventHandler<MediaPickerEventArgs> PictureResult;

        /// <summary>
        /// Occurs when picture result waited but long time
        /// </summary>
        event EventHandler<EventArgs> ShowWaiting;

        /// <summary>
        /// Occurs when it picture result return after waiting
        /// </summary>
        event EventHandler<EventArgs> HideWaiting;

		/// <summary>
		/// Opens the natively camera interface to take a new picture with an overlay picture.
		/// </summary>
		/// <param name="overlayPicture">The overlay picture.</param>
		void TakePicture(string overlayPicture = null);

		/// <summary>
		/// Selects the picture (from gallery)
		/// </summary>
		void SelectPicture();

		/// <summary>
		/// Gets the maximal width of the taking image (or result)
		/// </summary>
		/// <value>
		/// The maximal width.
		/// </value>
		int MaximalWidth { get; set; }

		/// <summary>
		/// Gets the maximal height of the taking image (or result)
		/// </summary>
		/// <value>
		/// The maximal height.
		/// </value>
		int MaximalHeight { get; set; }
	}
}
