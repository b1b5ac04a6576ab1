/*
 * Declares the key generation, two-layer pincode encryption and storage operations used for
 * biometric unlock. Symmetric-key files and pincode files are addressed by name separately.
 */
namespace DrameLix.Authentication.Biometric;

using NorroTor;

public interface IBiometricManagerUtils
{
    SymmetricKey GenerateSymmetricKeyForPincodeEncryption();
    /// <summary>
    /// The same installation file name, salt and IV must be passed to DecryptSymmetricKey to get
    /// the key back.
    /// </summary>
    byte[] EncryptSymmetricKey(SymmetricKey symmetricKey, string installationFileName, byte[] salt, byte[] iv);
    byte[] DecryptSymmetricKey(byte[] encryptedSymKey, string installationFileName, byte[] salt, byte[] iv);
    BiometricEncryptionDto EncryptPincodeForFingerPrint(string pincode, byte[] symmetricKey);
    string DecryptPincodeForFingerPrint(BiometricDecryptionDto decryptionData);
    void StoreEncryptedPincode(string fileName, byte[] pincode);
    void RemoveEncryptedPincodeFromStore(string fileName);
    byte[] GetEncryptedPincodeFromStore(string fileName);
    void StoreSymmetricKeyAsFile(string fileName, byte[] symmetricKey);
    void RemoveEncryptedKey(string fileName);
    byte[] GetSymmetricKeyFromFile(string fileName);
}
