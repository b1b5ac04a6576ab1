/*
 * Answers camera capability questions from the features that the device's package manager
 * declares, without opening any camera.
 */
using Android.Content;
using Android.Content.PM;
using DrameLix.Camera;

namespace DrameLix.Platforms.Android.Camera;

public class AndroidCameraManager : ICameraManager
{
    private readonly PackageManager _packageManager;

    public AndroidCameraManager(Context context)
    {
        _packageManager = context.PackageManager;
    }

    public bool HasCameraFront => _packageManager.HasSystemFeature(PackageManager.FeatureCameraFront);

    /// <summary>
    /// The back camera is detected through the generic camera feature; HasCamera is true if either
    /// camera is declared.
    /// </summary>
    public bool HasCameraBack => _packageManager.HasSystemFeature(PackageManager.FeatureCamera);

    public bool HasCamera => HasCameraFront || HasCameraBack;

    public bool HasFlash => _packageManager.HasSystemFeature(PackageManager.FeatureCameraFlash);
}
