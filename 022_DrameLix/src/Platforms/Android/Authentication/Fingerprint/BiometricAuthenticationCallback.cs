/*
 * Handles the result of an AndroidX biometric prompt. On success, the cipher in the prompt's
 * crypto object encrypts the bytes given at construction, and the ciphertext goes to the success
 * callback. Cipher problems and unrecognized biometrics are reported through the error callback,
 * each with a BiometricErrorState and a message.
 */
using System;
using AndroidX.Biometric;
using DrameLix.Authentication.Biometric;

namespace DrameLix.Platforms.Android.Authentication.Fingerprint;

public class BiometricAuthenticationCallback : BiometricPrompt.AuthenticationCallback
{
    private readonly Action<byte[]> _onSuccess;
    private readonly Action<BiometricErrorState, string> _onError;
    /// <summary>
    /// Plaintext kept until authentication succeeds, then encrypted in OnAuthenticationSucceeded.
    /// </summary>
    private readonly byte[] _bytesToEncrypt;

    public BiometricAuthenticationCallback(Action<byte[]> onSuccess, Action<BiometricErrorState, string> onError,
        byte[] bytesToEncrypt)
    {
        _onSuccess = onSuccess;
        _onError = onError;
        _bytesToEncrypt = bytesToEncrypt;
    }

    public override void OnAuthenticationSucceeded(BiometricPrompt.AuthenticationResult result)
    {
        if (result.CryptoObject.Cipher is not null)
        {
            try
            {
                // DoFinal encrypts all the bytes in one step with the cipher the prompt
                // authorized, so the result is the complete ciphertext.
                var encryptedString = result.CryptoObject.Cipher.DoFinal(_bytesToEncrypt);
                _onSuccess.Invoke(encryptedString);
            }
            catch (Javax.Crypto.BadPaddingException e)
            {
                _onError.Invoke(BiometricErrorState.BadPaddingException,
                    "Failed to encrypt the data with the generated key. " + e);
            }
            catch (Javax.Crypto.IllegalBlockSizeException e)
            {
                _onError.Invoke(BiometricErrorState.IllegalBlockSizeException,
                    "Failed to encrypt the data with the generated key. " + e);
            }
            catch (Java.Lang.Exception exception)
            {
                // Any other Java exception from the cipher is reported as Unknown, with its full
                // text.
                _onError.Invoke(BiometricErrorState.Unknown, exception.ToString());
            }
        }
        else
        {
            // Reached when the prompt was started without a cipher, so there is nothing to encrypt
            // with.
            _onError.Invoke(BiometricErrorState.Unknown, "No cipher set for encryption of bytes.");
        }
    }

    public override void OnAuthenticationFailed()
    {
        // Called for a biometric that was read but not recognized; it goes through the same error
        // callback as the cipher failures.
        _onError.Invoke(BiometricErrorState.AuthenticationFailed,
            "Authentication failed, fingerprint not recognized.");
    }
}
