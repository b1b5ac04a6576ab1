/*
 * Protects a pincode with two AES layers for biometric unlock and keeps keys and ciphertext as
 * small XML files in private storage. The inner layer encrypts the pincode under a key derived
 * from the Base64 symmetric key, and the outer layer encrypts that result under a key derived from
 * the device's unique ID. Decryption removes the layers in reverse order. A second pair of methods
 * encrypts the symmetric key itself under a key derived from part of the installation file name.
 */
namespace DrameLix.Authentication.Biometric;

using NorroTor;
using DrameLix.File;
using DrameLix.Update;
using DrameLix;
using DrameLix.InstallationFile;
using NorroTor.Extensions;
using System.Xml;
using System.Text.RegularExpressions;


public class BiometricManagerUtils : IBiometricManagerUtils
{
    /// <summary>
    /// Key files are named "sk_" plus the given name, so a key and a pincode can share a base name
    /// without colliding. The key-file methods add the prefix themselves.
    /// </summary>
    private const string SYMMETRIC_KEY_FILE_PREFIX = "sk_";
    private readonly ISecurityApi _securityApi;
    private readonly IUpdateManager _updateManager;
    private readonly IFileManager _fileManager;

    public BiometricManagerUtils(ISecurityApi securityApi, IUpdateManager updateManager, IFileManager fileManager)
    {
        _securityApi = securityApi;
        _updateManager = updateManager;
        _fileManager = fileManager;
    }

    public BiometricEncryptionDto EncryptPincodeForFingerPrint(string pincode, byte[] symmetricKey)
    {
        var uniqueDeviceId = GetUniqueDeviceId();

        var symmetricKeyEncryption = EncryptData(Convert.ToBase64String(symmetricKey), pincode);
        // This layer takes the previous ciphertext as input, so decryption must remove the
        // device-ID layer first.
        var pincodeEncryption = EncryptData(uniqueDeviceId, symmetricKeyEncryption.EncryptedData);

        return new BiometricEncryptionDto()
        {
            EncryptedPincode = pincodeEncryption.EncryptedData,
            TransmissionKeyForSymmetricKey = symmetricKeyEncryption.TransmissionKey,
            TransmissionKeyForUniqueId = pincodeEncryption.TransmissionKey
        };
    }

    /// <summary>
    /// Both encryption and decryption read this ID. A different ID at decrypt time derives a
    /// different outer key.
    /// </summary>
    private string GetUniqueDeviceId() => InstallatieFileUtils.GetUniqueId(_updateManager);

    private class EncryptionDto
    {
        public SymmetricKeyWithSaltAndIv TransmissionKey { get; set; }
        public byte[] EncryptedData { get; set; }
    }

    private EncryptionDto EncryptData(string key, byte[] toEncrypt)
    {
        var transmissionKey = _securityApi.GenerateTransmissionKeyBasedOn(key, false);
        return new EncryptionDto()
        {
            TransmissionKey = transmissionKey,
            EncryptedData = _securityApi.For(toEncrypt).EncryptAes(transmissionKey.Key, transmissionKey.Iv).Buffer
        };

    }

    private EncryptionDto EncryptData(string key, string toEncrypt)
    {
        var transmissionKey = _securityApi.GenerateTransmissionKeyBasedOn(key, false);
        return new EncryptionDto()
        {
            TransmissionKey = transmissionKey,
            EncryptedData = _securityApi.For(toEncrypt).EncryptAes(transmissionKey.Key, transmissionKey.Iv).Buffer
        };
    }

    /// <summary>
    /// Decodes the stored ciphertext and decrypts it with a key re-derived from the device ID and
    /// the unique-ID salt and IV. It then decrypts that result with a key re-derived from the
    /// symmetric key string and its salt and IV, and reads the bytes as UTF-8.
    /// </summary>
    public string DecryptPincodeForFingerPrint(BiometricDecryptionDto decryptionData)
    {
        var symmetricKey = DecryptSymmetricKey(Convert.FromBase64String(decryptionData.EncryptedPincodeBase64),
            GetUniqueDeviceId(), decryptionData.UniqueIdSaltBase64, decryptionData.UniqueIdIvBase64);

        var pincode = DecryptSymmetricKey(symmetricKey, decryptionData.SymmetricKeyBase64, decryptionData.SymmetricKeySaltBase64, decryptionData.SymmetricKeyIvBase64);
        return System.Text.Encoding.UTF8.GetString(pincode);
    }

    private byte[] DecryptSymmetricKey(byte[] toDecrypt, string key, string salt, string iv)
    {
        var transmissionKey = _securityApi.GenerateTransmissionKeyBasedOn(key, salt, iv, true);
        return _securityApi.For(toDecrypt).DecryptAes(transmissionKey.Key, transmissionKey.Iv).Buffer;
    }

    public void StoreEncryptedPincode(string fileName, byte[] encryptedPincode)
    {
        StoreEncryptedFile(fileName, encryptedPincode);
    }

    public byte[] GetEncryptedPincodeFromStore(string fileName)
    {
        return GetEncryptedFile(fileName);
    }

    /// <summary>
    /// Deletes only when the file exists, so removing a pincode that was never stored does nothing.
    /// </summary>
    public void RemoveEncryptedPincodeFromStore(string fileName)
    {
        if (_fileManager.FileExistsPrivateStorage(fileName))
        {
            _fileManager.DeleteFileFromPrivateStorage(fileName);
        }
    }

    /// <summary>
    /// Each call feeds 256 fresh random bytes into key generation, giving a new key.
    /// </summary>
    public SymmetricKey GenerateSymmetricKeyForPincodeEncryption() => _securityApi.GenerateKey(_securityApi.GenerateRandomBytes(256));

    public void StoreSymmetricKeyAsFile(string fileName, byte[] symmetricKey) => StoreEncryptedFile(SYMMETRIC_KEY_FILE_PREFIX + fileName, symmetricKey);

    /// <summary>
    /// Writes a one-entry XML map whose string element named "data" holds the Base64 bytes.
    /// GetEncryptedFile reads exactly that path back. Overwrite is requested, so storing again
    /// replaces the file.
    /// </summary>
    public void StoreEncryptedFile(string fileName, byte[] dataToStore)
    {
        var xmlDoc = new XmlDocument();
        var rootElement = xmlDoc.CreateElement("map");
        var element = xmlDoc.CreateElement("string");
        var attribute = xmlDoc.CreateAttribute("name");
        attribute.InnerText = "data";

        element.Attributes.Append(attribute);
        element.InnerText = Convert.ToBase64String(dataToStore);

        rootElement.AppendChild(element);
        xmlDoc.AppendChild(rootElement);

        var stream = new MemoryStream();
        xmlDoc.Save(stream);

        // Save leaves the stream at its end. Rewinding lets the file manager read the document
        // from the start.
        stream.Position = 0;

        _fileManager.StoreFileIntoPrivateStorage(stream, fileName, true);
    }

    public void RemoveEncryptedKey(string filename) => _fileManager.DeleteFileFromPrivateStorage(SYMMETRIC_KEY_FILE_PREFIX + filename);

    public byte[] GetSymmetricKeyFromFile(string fileName) => GetEncryptedFile(SYMMETRIC_KEY_FILE_PREFIX + fileName);

    private byte[] GetEncryptedFile(string fileName)
    {
        var xmlDoc = new XmlDocument();
        using (var stream = _fileManager.ReadFileFromPrivateStorage(fileName))
        {
            xmlDoc.Load(stream);
        }

        // If the "data" element is missing, SelectSingleNode returns null and this line throws
        // NullReferenceException.
        return Convert.FromBase64String(xmlDoc.SelectSingleNode("map/string[@name='data']")!.InnerText);
    }

    /// <summary>
    /// The key is derived from the installation-name part plus the caller's salt and IV.
    /// DecryptSymmetricKey needs the same file name, salt and IV to recover the key bytes.
    /// </summary>
    public byte[] EncryptSymmetricKey(SymmetricKey symmetricKey, string installationFileName, byte[] salt, byte[] iv)
    {
        var installationFileNamePartForEncryption = GetInstallationNamePartForEncryption(installationFileName);

        var transmissionKeyForMultipleSessions = _securityApi.GenerateTransmissionKeyBasedOn(installationFileNamePartForEncryption, salt, iv, false, true);
        return _securityApi.For(symmetricKey.Key).EncryptAes(transmissionKeyForMultipleSessions.Key, transmissionKeyForMultipleSessions.Iv).Buffer;
    }

    public byte[] DecryptSymmetricKey(byte[] encryptedSymKey, string installationFileName, byte[] salt, byte[] iv)
    {
        var installationFileNamePartForEncryption = GetInstallationNamePartForEncryption(installationFileName);

        var transmissionKeyForMultipleSessions = _securityApi.GenerateTransmissionKeyBasedOn(installationFileNamePartForEncryption, salt, iv, false, true);
        return _securityApi.For(encryptedSymKey).DecryptAes(transmissionKeyForMultipleSessions.Key, transmissionKeyForMultipleSessions.Iv).Buffer;
    }

    /// <summary>
    /// Takes the first text between an underscore and the next '=' and trims the delimiters. For
    /// example, "x_abc=def" matches "_abc=" and returns "abc". With no match, indexing [0] throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static string GetInstallationNamePartForEncryption(string installationFileName)
    {
        var regex = new Regex("_(.+?)=");
        return regex.Matches(installationFileName)[0].Value.TrimStart('_').TrimEnd('=');
    }
}
