using System;
using System.IO;

namespace Telmerix.Hooks
{
    /// <summary>
    /// Folders of the app on this device: its data (the device's app data folder, under FORMSDEVICE_HOME) and
    /// its bundled assets (TELMERIX_ASSETS_DIR, else "Assets" beside the program).
    /// </summary>
    internal static class PortableStorage
    {
        public static string DataDirectory => Xamarin.Essentials.FileSystem.AppDataDirectory;

        public static string AssetsDirectory =>
            Environment.GetEnvironmentVariable("TELMERIX_ASSETS_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Assets");
    }
}
