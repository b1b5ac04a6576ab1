/*
 * Derived key bytes together with the salt needed to derive them again.
 */
namespace NorroTor
{
    public struct SymmetricKey
    {
        public byte[] Key;
        public byte[] Salt;

        public SymmetricKey(byte[] key, byte[] salt)
        {
            Key = key;
            Salt = salt;
        }
    }
}
