/*
 * Key bytes with the IV for CBC use, the pair that ExportSymmetricKey packs.
 */
namespace NorroTor
{
    public struct SymmetricKeyWithIv
    {
        public byte[] Key;
        public byte[] Iv;

        public SymmetricKeyWithIv(byte[] key, byte[] iv)
        {
            Key = key;
            Iv = iv;
        }
    }
}
