/*
 * Key, salt and IV together, so the key can be derived again and used for CBC encryption.
 */
namespace NorroTor
{
    public struct SymmetricKeyWithSaltAndIv
    {
        public byte[] Key;
        public byte[] Salt;
        public byte[] Iv;

        public SymmetricKeyWithSaltAndIv(byte[] key, byte[] salt, byte[] iv)
        {
            Key = key;
            Salt = salt;
            Iv = iv;
        }
    }
}
