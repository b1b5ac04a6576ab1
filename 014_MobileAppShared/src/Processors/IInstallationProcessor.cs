using System.Collections.Generic;
using MobileApp.Shared.Models.Common;
using QuaroNo;
using DrameLix;
using DrameLix.Authentication.Biometric;
using DrameLix.File;
using DrameLix.Logging;
using NorroTor;

namespace MobileApp.Shared.Processors
{
    /// <summary>
    /// Handles re-encrypting the installation files.
    /// </summary>
    public interface IInstallationProcessor
    {
        /// <summary>
        /// Checks whether there are any installation files.
        /// </summary>
        bool HasInstallationFiles(IFileManager fileManager);

        /// <summary>
        /// Gets a list of the installation file names.
        /// </summary>
        List<string> GetInstallationFileNames(IFileManager fileManager);

        /// <summary>
        /// Gets a base64 encoded signature using the certificate.
        /// </summary>
        string GetSignature(ISecurityApi securityApi, ILogHandler logHandler, string pinCode, string challenge, string encryptedPrivateKeyParts, bool isOldPublicKey);

        /// <summary>
        /// Decrypts an installation file.
        /// </summary>
        byte[] DecryptInstallationFile(string fileName, ISecurityApi securityApi, IPlatform platform, ILogHandler logHandler);

        /// <summary>
        /// Encrypts an installation file and returns whether is was successful.
        /// </summary>
        bool EncryptInstallationFile(string fileName, string contentsBase64, ISecurityApi securityApi, IPlatform platform, ILogHandler logHandler);

        /// <summary>
        /// Handles replacement of the installation file data if the server returns a new one.
        /// </summary>
        void ReplaceOldInstallationFileWithNew(IFileManager fileManager, ISecurityApi securityApi, IPlatform platform, ILogHandler logHandler, IBiometricManager biometricManager, string oldInstallationFileName, ZalriFen.Frontend.Shared.Modules.Installation.Models.InstallationFileResult newInstallationFile);

        /// <summary>
        /// Handles replacement of the installation file data if the server returns a new one before a user is logged in.
        /// </summary>
        bool ReplaceOldInstallationFileWithNewBeforeLogin(IFileManager fileManager, ISecurityApi securityApi, IPlatform platform, ILogHandler logHandler, IBiometricManager biometricManager, string oldInstallationFileName, ZalriFen.Frontend.Shared.Modules.LoginPKI.Models.InstallationFileResult newInstallationFile);

        /// <summary>
        /// Gets the known public key, modulus and exponent
        /// </summary>
        TransmissionKeyParameter GetOldKeyParameters(string encryptedPrivateKeyParts);
    }
}
