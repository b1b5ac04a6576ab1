/*
 * Checks SecurityApi's crypto round trips and their failures: AES with a
 * GenerateTransmissionKeyBasedOn key that has gone through export and import, RSA encryption of an
 * exported session key under a public key imported from either published form, and RSA signatures.
 * Each success case has a counterpart in which another password's key or another pair's key must
 * throw a CryptographicException or fail verification.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using NorroTor;
using NorroTor.Extensions;
using Xunit;

public class NorroTorTests
{
    // isMonoRuntime: the RSACryptoServiceProvider wrapper, the one that runs off Windows.
    private readonly SecurityApi _api = new SecurityApi(new SecurityApiConfig(true));

    /// <summary>
    /// Aes_DecryptWithWrongKey_Throws needs two different passwords here to give keys that cannot
    /// open each other's ciphertext.
    /// </summary>
    private SymmetricKeyWithIv SessionKey(string password) =>
        _api.GenerateTransmissionKeyBasedOn(password, new byte[32], new byte[16]);

    // The session key travels as ExportSymmetricKey bytes and payloads are AES-encrypted with it.
    [Fact]
    public void Aes_SessionKeyExportedAndImported_RoundTrips()
    {
        var key = _api.ImportSymmetricKey(_api.ExportSymmetricKey(SessionKey("secret")));

        var cipher = _api.For("ControllerActionRequestWrapper").EncryptAes(key.Key, key.Iv).AsByteArray();

        // Without this, an EncryptAes that returned its input unchanged would still pass the round
        // trip below.
        Assert.NotEqual(_api.For("ControllerActionRequestWrapper").AsByteArray(), cipher);
        Assert.Equal("ControllerActionRequestWrapper", _api.For(cipher).DecryptAes(key.Key, key.Iv).AsString());
    }

    [Fact]
    public void Aes_DecryptWithWrongKey_Throws()
    {
        var key = SessionKey("secret");
        var wrong = SessionKey("other");
        var cipher = _api.For("payload").EncryptAes(key.Key, key.Iv);

        Assert.ThrowsAny<CryptographicException>(() => cipher.DecryptAes(wrong.Key, wrong.Iv));
    }

    // The handshake: the server's public key (fixed 259-byte layout or the old '#'-separated
    // Base64 form) encrypts the client's session key; only the server's private key opens it.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Rsa_PublicKeyImported_EncryptsForPrivateKey(bool oldFormat)
    {
        var pair = _api.GenerateKeyPair();
        // The old form is the text modulus#exponent, each part in Base64, turned into bytes by
        // For; ImportPublicKey has to recognise both forms.
        var published = oldFormat
            ? _api.For($"{Convert.ToBase64String(pair.Modulus)}#{Convert.ToBase64String(pair.Exponent)}").AsByteArray()
            : pair.ExportPublicKey();
        var sessionKey = _api.ExportSymmetricKey(SessionKey("secret"));

        var cipher = _api.For(sessionKey).EncryptAsymmetric(published.ImportPublicKey());
        // The private key also goes through export and import, so its serialised form is tested as
        // well.
        var opened = cipher.DecryptAsymmetric(pair.ExportPrivateKey().ImportPrivateKey()).AsByteArray();

        Assert.Equal(sessionKey, opened);
    }

    [Fact]
    public void Rsa_DecryptWithOtherPrivateKey_Throws()
    {
        var pair = _api.GenerateKeyPair();
        var other = _api.GenerateKeyPair();
        var cipher = _api.For("session key").EncryptAsymmetric(pair.GetPublicKey());

        Assert.ThrowsAny<CryptographicException>(() => cipher.DecryptAsymmetric(other));
    }

    [Fact]
    public void Rsa_Signature_VerifiesOnlyWithSignersKeyAndData()
    {
        var pair = _api.GenerateKeyPair();
        var challenge = _api.For("challenge").AsByteArray();
        var signature = _api.For(challenge).SignAsymmetric(pair);

        Assert.True(signature.VerifySignature(pair.GetPublicKey(), challenge));
        Assert.False(signature.VerifySignature(_api.GenerateKeyPair().GetPublicKey(), challenge));
        // Reversed, "challenge" reads "egnellahc": the same bytes in another order, so the
        // signature has to catch a change of order alone.
        Assert.False(signature.VerifySignature(pair.GetPublicKey(), challenge.Reverse().ToArray()));
    }
}
