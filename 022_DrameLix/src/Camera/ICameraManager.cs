/*
 * Declares which cameras and whether a flash the device offers.
 */
namespace DrameLix.Camera;

public interface ICameraManager
{
    bool HasCameraFront { get; }
    bool HasCameraBack { get; }
    bool HasCamera { get; }
    bool HasFlash { get; }
}
