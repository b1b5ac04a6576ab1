namespace MobileApp.Shared.Models.Error;

/// <summary>
/// The server refused the signature (wrong PIN); the user may try again.
/// </summary>
public class AuthenticationFailedException(string message) : Exception(message);

/// <summary>
/// The server blocked this installation (too many wrong PINs); it must be removed from the device.
/// </summary>
public class BlockInstallationException(string message) : Exception(message);
