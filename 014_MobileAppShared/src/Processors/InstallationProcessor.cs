using System.Security.Cryptography;
using System.Text.RegularExpressions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Error;
using MobileApp.Shared.Models.Common;
using DrameLix;
using DrameLix.Authentication.Biometric;
using DrameLix.File;
using DrameLix.InstallationFile;
using DrameLix.Logging;
using NorroTor;
using NorroTor.Extensions;

namespace MobileApp.Shared.Processors;

/// <summary>
/// Keeps the installation files (the user's certificate with its PIN-protected private key) on the
/// device, encrypted with a key bound to this device, and signs challenges with them.
/// A stored file is [salt][IV][AES cipher text]; the key comes from the device's unique id and the
/// salt. A signature with a PIN that does not open the private key fails with
/// AuthenticationFailedException.
/// </summary>
public class InstallationProcessor : IInstallationProcessor
{
    private const int SaltSize = 32;
    private const int IvSize = 16;
    private static readonly Regex InstallationFileNameRegex = new("^inst_.+_v\\d+");

    public bool HasInstallationFiles(IFileManager fileManager)
    {
        return GetInstallationFileNames(fileManager).Count > 0;
    }

    public List<string> GetInstallationFileNames(IFileManager fileManager)
    {
        return fileManager.GetFilesInPrivateStorage(name => name != null && InstallationFileNameRegex.IsMatch(name));
    }

    public string GetSignature(ISecurityApi securityApi, ILogHandler logHandler, string pinCode, string challenge, string encryptedPrivateKeyParts, bool isOldPublicKey)
    {
        // The PIN, with the salt and IV stored next to the key, gives the key that opens the
        // private key; a wrong PIN fails here or yields a key that cannot be imported.
        var keyParameters = GetOldKeyParameters(encryptedPrivateKeyParts);
        var transmissionKey = securityApi.GenerateTransmissionKeyBasedOn(pinCode, keyParameters.Salt, keyParameters.Iv, isOldPublicKey, true);

        byte[] signature;
        try
        {
            var plainPrivateKey = securityApi.For(keyParameters.EncryptedPrivateKey).DecryptAes(transmissionKey.Key, transmissionKey.Iv).AsByteArray();
            var rsaParameters = plainPrivateKey.ImportPrivateKey();
            signature = securityApi.For(challenge).SignAsymmetric(rsaParameters.GetPrivateKey()).AsByteArray();
        }
        catch (Exception exception) when (exception is CryptographicException or ArgumentException or FormatException or IndexOutOfRangeException)
        {
            // Another PIN gives another key, which does not open the private key.
            logHandler?.Log(LogType.Warning, "Private key not opened");
            throw new AuthenticationFailedException(AppResources.authentication_wrong_pin);
        }

        logHandler?.Log(LogType.Session, "Challenge signed");
        return Convert.ToBase64String(signature);
    }

    public byte[] DecryptInstallationFile(string fileName, ISecurityApi securityApi, IPlatform platform, ILogHandler logHandler)
    {
        try
        {
            using var stream = platform.FileManager.ReadFileFromPrivateStorage(fileName);
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            var stored = memory.ToArray();

            var salt = stored.Take(SaltSize).ToArray();
            var iv = stored.Skip(SaltSize).Take(IvSize).ToArray();
            var cipher = stored.Skip(SaltSize + IvSize).ToArray();
            var key = securityApi.GenerateKey(InstallatieFileUtils.GetUniqueId(platform.UpdateManager), salt);

            return securityApi.For(cipher).DecryptAes(key.Key, iv).AsByteArray();
        }
        catch (Exception exception)
        {
            logHandler?.LogException(exception);
            return null;
        }
    }

    public bool EncryptInstallationFile(string fileName, string contentsBase64, ISecurityApi securityApi, IPlatform platform, ILogHandler logHandler)
    {
        try
        {
            var contents = Convert.FromBase64String(contentsBase64);
            var salt = securityApi.GenerateRandomBytes(SaltSize);
            var iv = securityApi.GenerateRandomBytes(IvSize);
            var key = securityApi.GenerateKey(InstallatieFileUtils.GetUniqueId(platform.UpdateManager), salt);
            var cipher = securityApi.For(contents).EncryptAes(key.Key, iv).AsByteArray();

            using var stream = new MemoryStream(salt.Concat(iv).Concat(cipher).ToArray());
            platform.FileManager.StoreFileIntoPrivateStorage(stream, fileName, true);

            return true;
        }
        catch (Exception exception)
        {
            logHandler?.LogException(exception);
            return false;
        }
    }

    public void ReplaceOldInstallationFileWithNew(IFileManager fileManager, ISecurityApi securityApi, IPlatform platform, ILogHandler logHandler, IBiometricManager biometricManager, string oldInstallationFileName, ZalriFen.Frontend.Shared.Modules.Installation.Models.InstallationFileResult newInstallationFile)
    {
        var update = newInstallationFile?.InstallationFileUpdate;
        if (update == null)
        {
            return;
        }

        var newFileName = update.FileName ?? newInstallationFile.FileName ?? oldInstallationFileName;
        if (!ReplaceFile(fileManager, securityApi, platform, logHandler, biometricManager, oldInstallationFileName, newFileName, update.Contents))
        {
            return;
        }

        // The logged-in user now signs with the new file.
        var currentUser = Services.BaseService.GetCurrentUser();
        if (currentUser != null)
        {
            currentUser.InstallationFileName = newFileName;
            if (newInstallationFile.User?.EncryptedPrivateKey != null)
            {
                currentUser.EncryptedPrivateKey = newInstallationFile.User.EncryptedPrivateKey;
            }
        }
    }

    public bool ReplaceOldInstallationFileWithNewBeforeLogin(IFileManager fileManager, ISecurityApi securityApi, IPlatform platform, ILogHandler logHandler, IBiometricManager biometricManager, string oldInstallationFileName, ZalriFen.Frontend.Shared.Modules.LoginPKI.Models.InstallationFileResult newInstallationFile)
    {
        var update = newInstallationFile?.InstallationFileUpdate;
        if (update == null)
        {
            return false;
        }

        return ReplaceFile(fileManager, securityApi, platform, logHandler, biometricManager, oldInstallationFileName, update.FileName ?? oldInstallationFileName, update.Contents);
    }

    /// <summary>
    /// Expects "key#salt#iv", each part Base64; any other part count throws.
    /// </summary>
    public TransmissionKeyParameter GetOldKeyParameters(string encryptedPrivateKeyParts)
    {
        var parts = encryptedPrivateKeyParts.Split('#');

        if (parts.Length != 3)
        {
            throw new ArgumentException("encryptedPrivateKeyParts invalid!", nameof(encryptedPrivateKeyParts));
        }

        return new TransmissionKeyParameter
        {
            EncryptedPrivateKey = Convert.FromBase64String(parts[0]),
            Salt = Convert.FromBase64String(parts[1]),
            Iv = Convert.FromBase64String(parts[2])
        };
    }

    private bool ReplaceFile(IFileManager fileManager, ISecurityApi securityApi, IPlatform platform, ILogHandler logHandler, IBiometricManager biometricManager, string oldFileName, string newFileName, string contentsBase64)
    {
        // The new file is stored first; the old one goes only once the new one is safely there.
        if (string.IsNullOrEmpty(contentsBase64) || !EncryptInstallationFile(newFileName, contentsBase64, securityApi, platform, logHandler))
        {
            return false;
        }

        if (oldFileName != null && oldFileName != newFileName)
        {
            if (fileManager.FileExistsPrivateStorage(oldFileName))
            {
                fileManager.DeleteFileFromPrivateStorage(oldFileName);
            }

            // The stored biometric PIN is keyed by the file name, so it follows the file.
            if (biometricManager != null && biometricManager.HasPincode(oldFileName))
            {
                biometricManager.MovePincode(oldFileName, newFileName);
            }
        }

        return true;
    }
}
