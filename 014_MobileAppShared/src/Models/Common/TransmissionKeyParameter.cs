namespace MobileApp.Shared.Models.Common;

/// <summary>
/// The parts of a stored private key: the encrypted key with the salt and IV its PIN-derived key
/// was made with.
/// </summary>
public class TransmissionKeyParameter
{
    public byte[] EncryptedPrivateKey { get; set; }

    public byte[] Salt { get; set; }

    public byte[] Iv { get; set; }
}
