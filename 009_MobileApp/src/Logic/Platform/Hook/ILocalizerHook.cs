namespace MobileApp.Logic.Platform.Hook
{
    using System.Globalization;

    /// <summary>
    /// Hook for locale-based text translation in devices
    /// </summary>
    public interface ILocalizerHook
    {
        /// <summary>
        /// Gets the device culture
        /// </summary>
        CultureInfo CurrentCultureInfo { get; }

    }
}
