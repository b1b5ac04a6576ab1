/*
 * Substitutes each character found in one table with the character at the same position in the
 * other table, and leaves any other character as it is. Decrypt swaps the two tables to undo
 * Encrypt.
 */
namespace ValtaTra.Engage.Portable
{
    public class Security
    {
        static string fromCipher = "abcdefghijklmnopqrstuvwyxz_0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        static string toCipher = "6XfO_LuA0Py1hK2q8gv3WmT49z5EcJdBSn7rIxFolUapYHkQGVwMtZeCjDbsNRi";

        public static string Encrypt(string text)
        {
            return Cipher(text, fromCipher, toCipher);
        }

        public static string Decrypt(string text)
        {
            return Cipher(text, toCipher, fromCipher);
        }

        private static string Cipher(string text, string fromCipher, string toCipher)
        {
            string result = string.Empty;

            for (int i = 0; i < text.Length; i++)
            {
                // IndexOf takes the first match, so the round trip holds only while each table
                // lists each character once.
                int index = fromCipher.IndexOf(text[i]);

                if (index >= 0)
                    result += toCipher[index];
                else
                    result += text[i];
            }

            return result;
        }
    }
}
