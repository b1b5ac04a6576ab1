using DrameLix.Update;

namespace DrameLix.InstallationFile;

/// <summary>
/// Values the installation file and the keys guarding it are bound to.
/// </summary>
public static class InstallatieFileUtils
{
    /// <summary>
    /// The id of this device installation, as the platform's update manager reports it (on
    /// Android the secure Android id).
    /// </summary>
    public static string GetUniqueId(IUpdateManager updateManager)
    {
        return updateManager.GetDeviceInfo().UniqueId;
    }
}
