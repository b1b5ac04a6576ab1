namespace MobileApp.Common
{
    /// <summary>
    /// Modes of the augmented reality display
    /// </summary>
    public enum ARMode
    {
        /// <summary>
        /// Camera is 0, so an unset mode means the camera display.
        /// </summary>
        Camera = 0,
        Web = 1,

        /// <summary>
        /// The live camera display (same as Camera)
        /// </summary>
        LIVE = Camera
    }
}
