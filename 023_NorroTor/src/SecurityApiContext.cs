/*
 * Holds one step's result. The buffer reference, encoding and API are set once, and the extension
 * steps return a new instance instead of changing this one.
 */
using System.Text;

namespace NorroTor
{
    public class SecurityApiContext : ISecurityApiContext
    {
        public byte[] Buffer { get; }
        public Encoding Encoding { get; }
        public ISecurityApi Api { get; }

        internal SecurityApiContext(byte[] buffer, Encoding encoding, ISecurityApi api)
        {
            Buffer = buffer;
            Encoding  = encoding;
            Api = api;
        }
    }
}
