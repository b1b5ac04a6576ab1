/*
 * A byte buffer plus the encoding and API that chained steps carry forward.
 */
using System.Text;

namespace NorroTor
{
    public interface ISecurityApiContext
    {
        byte[] Buffer { get; }
        Encoding Encoding { get; }
        ISecurityApi Api { get; }
    }
}
