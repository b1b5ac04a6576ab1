/*
 * Holds five Base64 strings: a symmetric key with its salt and IV, plus a unique-ID salt and IV.
 * It round-trips them through one '#'-joined string. GetStringToStore writes the fields in a fixed
 * order and the string constructor reads them back in that same order, so the two must change
 * together. The AsBytes methods decode a field each time they are called.
 */
namespace DrameLix.Authentication.Biometric;

using System;
using System.Text;

public class SymmetricKeyStoreModel
{
    /// <summary>
    /// '#' is not in the Base64 alphabet, so splitting yields exactly the fields written by
    /// GetStringToStore.
    /// </summary>
    private const char SEPARATOR_CHAR = '#';

    public string SymmetricKey { get; }
    public string SymmetricKeySalt { get; }
    public string SymmetricKeyIv { get; }
    public string UniqueIdSalt { get; }
    public string UniqueIdIv { get; }

    public byte[] UniqueIdIvAsBytes()
    {
        return Convert.FromBase64String(UniqueIdIv);
    }

    public byte[] SymmetricKeyAsBytes()
    {
        return Convert.FromBase64String(SymmetricKey);
    }

    public byte[] SymmetricKeySaltAsBytes()
    {
        return Convert.FromBase64String(SymmetricKeySalt);
    }

    public byte[] SymmetricKeyIvAsBytes()
    {
        return Convert.FromBase64String(SymmetricKeyIv);
    }

    public byte[] UniqueIdSaltAsBytes()
    {
        return Convert.FromBase64String(UniqueIdSalt);
    }

    /// <summary>
    /// Rejects any value that is not Base64 before a single field is assigned.
    /// </summary>
    public SymmetricKeyStoreModel(string symmetricKey, string symmetricKeySalt, string symmetricKeyIv, string uniqueIdSalt, string uniqueIdIv)
    {
        CheckIfAllParametersBase64String(symmetricKey, symmetricKeySalt, symmetricKeyIv, uniqueIdSalt, uniqueIdIv);

        SymmetricKey = symmetricKey;
        SymmetricKeySalt = symmetricKeySalt;
        SymmetricKeyIv = symmetricKeyIv;
        UniqueIdSalt = uniqueIdSalt;
        UniqueIdIv = uniqueIdIv;
    }

    /// <summary>
    /// Skips the Base64 check, since these values are produced by encoding. A null array throws
    /// ArgumentNullException.
    /// </summary>
    public SymmetricKeyStoreModel(byte[] symmetricKey, byte[] symmetricKeySalt, byte[] symmetricKeyIv, byte[] uniqueIdSalt, byte[] uniqueIdIv)
    {
        SymmetricKey = Convert.ToBase64String(symmetricKey);
        SymmetricKeySalt = Convert.ToBase64String(symmetricKeySalt);
        SymmetricKeyIv = Convert.ToBase64String(symmetricKeyIv);
        UniqueIdSalt = Convert.ToBase64String(uniqueIdSalt);
        UniqueIdIv = Convert.ToBase64String(uniqueIdIv);
    }

    /// <summary>
    /// Example: "AAAA#BBBB#CCCC#DDDD#EEEE" splits into five parts, assigned to key, key salt, key
    /// IV, unique-ID salt and unique-ID IV. Four or six parts throw before any decoding.
    /// </summary>
    public SymmetricKeyStoreModel(string storedVersion)
    {
        CheckIfNullOrEmpty(storedVersion);

        var parts = storedVersion.Split(SEPARATOR_CHAR);
        if (parts.Length != 5)
            throw new ArgumentNullException(nameof(storedVersion), "Wrong string format");

        CheckIfAllParametersBase64String(parts[0], parts[1], parts[2], parts[3], parts[4]);

        SymmetricKey = parts[0];
        SymmetricKeySalt = parts[1];
        SymmetricKeyIv = parts[2];
        UniqueIdSalt = parts[3];
        UniqueIdIv = parts[4];
    }

    public string GetStringToStore()
    {
        var builder = new StringBuilder();
        builder.Append(SymmetricKey);
        builder.Append(SEPARATOR_CHAR);
        builder.Append(SymmetricKeySalt);
        builder.Append(SEPARATOR_CHAR);
        builder.Append(SymmetricKeyIv);
        builder.Append(SEPARATOR_CHAR);
        builder.Append(UniqueIdSalt);
        builder.Append(SEPARATOR_CHAR);
        builder.Append(UniqueIdIv);

        return builder.ToString();
    }

    /// <summary>
    /// Decodes only as a validity test and discards the results. Any failure, including a null
    /// argument, is rethrown as one ArgumentException with the cause as its inner exception.
    /// </summary>
    private static void CheckIfAllParametersBase64String(string symmetricKey, string symmetricKeySalt, string symmetricKeyIv, string uniqueIdSalt, string uniqueIdIv)
    {
        try
        {
            Convert.FromBase64String(symmetricKey);
            Convert.FromBase64String(symmetricKeySalt);
            Convert.FromBase64String(symmetricKeyIv);
            Convert.FromBase64String(uniqueIdSalt);
            Convert.FromBase64String(uniqueIdIv);
        }
        catch (Exception ex)
        {
            throw new ArgumentException("Invalid Parameter passed, parameters can't be null or empty and should be Base64 encoded", ex);
        }
    }

    private static void CheckIfNullOrEmpty(string storedVersion)
    {
        if (string.IsNullOrEmpty(storedVersion))
            throw new ArgumentNullException(nameof(storedVersion), "StoredVersion can't be null or empty");
    }
}
