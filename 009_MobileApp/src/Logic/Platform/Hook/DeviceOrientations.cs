namespace MobileApp.Logic.Platform.Hook
{
    /// <summary>
    /// Effective device orientations
    /// </summary>
    public enum DeviceOrientations
    {
        /// <summary>
        /// No position defined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Landscape position
        /// </summary>
        Landscape = 1,

        /// <summary>
        /// Portrait position
        /// </summary>
        Portrait = 2
    }
}
