/*
 * Declares the platform biometric service that keeps one protected pincode per installation file
 * name. The service hands the pincode back through callbacks after biometric authentication, and
 * errors arrive as one of the listed states.
 */
namespace DrameLix.Authentication.Biometric;

public enum BiometricErrorState
{
    HardwareUnavailable,

    NotEnrolled,

    NoPermission,

    AuthenticationAlreadyRunning,

    AuthenticationNotRunning,

    AuthenticationFailed,

    AuthenticationIncomplete,

    UserFallback,
    Timeout,

    Canceled,

    Lockout,

    AuthenticationCompletedPincodeDecryptionFailed,

    BadPaddingException,

    IllegalBlockSizeException,

    Unknown
}

public interface IBiometricManager
{
    bool HasBiometricSensor { get; }
    bool HasFaceId { get; }
    bool IsUserEnrolled { get; }
    bool HasSystemPermission { get; }
    bool IsAuthenticating { get; }

    /// <summary>
    /// Results come only through the callbacks, not a return value. onErrorAction receives an error
    /// state and a message string.
    /// </summary>
    void StartAuthentication(string reason, string installationFileName, Action onAuthenticationSuccessAction, Action<string> onPinDecryptSuccess, Action<BiometricErrorState, string> onErrorAction);
    void CancelAuthentication();
    void StorePincode(string pincode, string installationFileName);
    void RemovePincode(string installationFileName);
    void RemovePincodes(List<string> installationFileNames);
    /// <summary>
    /// Re-keys the stored pincode from the old installation file name to the new one.
    /// </summary>
    void MovePincode(string oldInstallationFileName, string newInstallationFileName);
    bool HasPincode(string installationFileName);
}
