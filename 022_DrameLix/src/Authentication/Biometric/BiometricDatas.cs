/*
 * Data carriers for biometric pincode protection. The decryption DTO holds every input as Base64
 * text, and the encryption DTO holds the raw ciphertext plus the two derived keys that produced
 * it.
 */
namespace DrameLix.Authentication.Biometric;

using NorroTor;

public class BiometricDecryptionDto
{
    public BiometricDecryptionDto()
    {
    }

    /// <summary>
    /// Encodes each array to Base64. A null array throws ArgumentNullException from
    /// Convert.ToBase64String.
    /// </summary>
    public BiometricDecryptionDto(byte[] encryptedPincode, byte[] uniqueIdSalt, byte[] uniqueIdIv, byte[] symmetricKey, byte[] symmetricKeySalt, byte[] symmetricKeyIv)
    {
        EncryptedPincodeBase64 = Convert.ToBase64String(encryptedPincode);
        UniqueIdSaltBase64 = Convert.ToBase64String(uniqueIdSalt);
        UniqueIdIvBase64 = Convert.ToBase64String(uniqueIdIv);
        SymmetricKeyBase64 = Convert.ToBase64String(symmetricKey);
        SymmetricKeySaltBase64 = Convert.ToBase64String(symmetricKeySalt);
        SymmetricKeyIvBase64 = Convert.ToBase64String(symmetricKeyIv);
    }

    /// <summary>
    /// Stores the strings unchanged and does not validate them. Bad Base64 only fails later, in
    /// Convert.FromBase64String during decryption.
    /// </summary>
    public BiometricDecryptionDto(string encryptedPincode, string uniqueIdSalt, string uniqueIdIv, string symmetricKey, string symmetricKeySalt, string symmetricKeyIv)
    {
        EncryptedPincodeBase64 = encryptedPincode;
        UniqueIdSaltBase64 = uniqueIdSalt;
        UniqueIdIvBase64 = uniqueIdIv;
        SymmetricKeyBase64 = symmetricKey;
        SymmetricKeySaltBase64 = symmetricKeySalt;
        SymmetricKeyIvBase64 = symmetricKeyIv;
    }

    public string EncryptedPincodeBase64 { get; set; }
    public string UniqueIdSaltBase64 { get; set; }
    public string UniqueIdIvBase64 { get; set; }
    public string SymmetricKeyBase64 { get; set; }
    public string SymmetricKeySaltBase64 { get; set; }
    public string SymmetricKeyIvBase64 { get; set; }
}

/// <summary>
/// Result of EncryptPincodeForFingerPrint. EncryptedPincode is the outer, device-ID layer. The two
/// transmission keys are the ones derived for the symmetric-key layer and the unique-ID layer.
/// </summary>
public class BiometricEncryptionDto
{
    public byte[] EncryptedPincode { get; set; }
    public SymmetricKeyWithSaltAndIv TransmissionKeyForSymmetricKey { get; set; }
    public SymmetricKeyWithSaltAndIv TransmissionKeyForUniqueId { get; set; }
}
