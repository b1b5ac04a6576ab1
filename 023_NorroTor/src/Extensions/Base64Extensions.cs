/*
 * Base64 steps for a context. Encoding turns the buffer into Base64 text and stores that text's
 * bytes in the context's encoding. Decoding reverses this, so the buffer must hold valid Base64
 * text in that encoding.
 */
using System;
using System.Text;

namespace NorroTor.Extensions
{
    public static class Base64Extensions
    {
        public static SecurityApiContext EncodeBase64(this ISecurityApiContext context)
        {
            return new SecurityApiContext(context.Encoding.GetBytes(Convert.ToBase64String(context.Buffer)), context.Encoding, context.Api);
        }

        public static SecurityApiContext DecodeBase64(this ISecurityApiContext context)
        {
            return new SecurityApiContext(
                Convert.FromBase64String(context.Encoding.GetString(context.Buffer)),
                context.Encoding,
                context.Api);
        }
    }
}
