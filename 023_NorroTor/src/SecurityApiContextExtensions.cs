/*
 * Ends a chain, either as text decoded with the context's encoding or as the buffer array itself,
 * returned without copying.
 */
namespace NorroTor
{
    public static class SecurityApiContextExtensions
    {
        public static string AsString(this ISecurityApiContext context)
        {
            return context.Encoding.GetString(context.Buffer);
        }

        public static byte[] AsByteArray(this ISecurityApiContext context)
        {
            return context.Buffer;
        }
    }
}
