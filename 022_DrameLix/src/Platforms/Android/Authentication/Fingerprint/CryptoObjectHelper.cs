using Android.Security.Keystore;
using AndroidX.Biometric;
using Java.Security;
using Javax.Crypto;

namespace DrameLix.Platforms.Android.Authentication.Fingerprint;

/// <summary>
/// Builds the crypto object a biometric prompt unlocks: an AES cipher in encrypt mode over a key kept in the
/// Android key store, created on first use and usable only after the user has authenticated.
/// </summary>
public class CryptoObjectHelper
{
    private const string KeyStoreName = "AndroidKeyStore";
    private const string KeyName = "DrameLix.BiometricKey";
    private const string Transformation = KeyProperties.KeyAlgorithmAes + "/" + KeyProperties.BlockModeCbc + "/" + KeyProperties.EncryptionPaddingPkcs7;

    private readonly KeyStore _keyStore;

    public CryptoObjectHelper()
    {
        _keyStore = KeyStore.GetInstance(KeyStoreName);
        _keyStore.Load(null);
    }

    public BiometricPrompt.CryptoObject BuildBiometricCryptoObject()
    {
        Cipher cipher = Cipher.GetInstance(Transformation);
        cipher.Init(CipherMode.EncryptMode, GetKey());
        return new BiometricPrompt.CryptoObject(cipher);
    }

    private IKey GetKey()
    {
        if (!_keyStore.IsKeyEntry(KeyName))
        {
            KeyGenerator keyGenerator = KeyGenerator.GetInstance(KeyProperties.KeyAlgorithmAes, KeyStoreName);
            keyGenerator.Init(new KeyGenParameterSpec.Builder(KeyName, KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt)
                .SetBlockModes(KeyProperties.BlockModeCbc)
                .SetEncryptionPaddings(KeyProperties.EncryptionPaddingPkcs7)
                .SetUserAuthenticationRequired(true)
                .Build());
            keyGenerator.GenerateKey();
        }

        return _keyStore.GetKey(KeyName, null);
    }
}
