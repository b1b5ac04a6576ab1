using System;
using System.IO;

namespace MobileApp.Logic.Platform.Portable
{
    /// <summary>
    /// Folders of the app on a machine: its data (the TELMERIX_DATA_DIR setting, else "Telmerix" in
    /// the user's local application data) and its bundled assets (TELMERIX_ASSETS_DIR, else
    /// "Assets" beside the program).
    /// </summary>
    internal static class PortableStorage
    {
        public static string DataDirectory =>
            Environment.GetEnvironmentVariable("TELMERIX_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Telmerix");

        public static string AssetsDirectory =>
            Environment.GetEnvironmentVariable("TELMERIX_ASSETS_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Assets");
    }
}
