/*
 * Flattens an object into path/string pairs for form-encoded posts, and runs an async function
 * over a list one item at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class ObjectExtensions
{
    /// <summary>
    /// A non-JToken is converted with JObject.FromObject first, then the method recurses down to
    /// the leaves, keying each leaf by its JSON path. For example, new { a = 1, b = new { c = "x" }
    /// } gives a=1 and b.c=x. Null leaves are dropped, dates use the "o" round-trip format, and
    /// curly single quotes become straight ones.
    /// </summary>
    public static IDictionary<string, string> ToKeyValue(this object metaToken)
    {
        if (metaToken == null)
        {
            return null;
        }

        if (!(metaToken is JToken token))
        {
            return ToKeyValue(JObject.FromObject(metaToken));
        }

        if (token.HasValues)
        {
            var contentData = new Dictionary<string, string>();
            foreach (var child in token.Children().ToList())
            {
                var childContent = child.ToKeyValue();
                if (childContent != null)
                {
                    // The dictionary is rebuilt for each child; token paths are distinct, so
                    // ToDictionary meets no repeated key.
                    contentData = contentData.Concat(childContent)
                        .ToDictionary(k => k.Key, v => v.Value.Replace("’", "'").Replace("‘", "'"));
                }
            }

            return contentData;
        }

        var jValue = token as JValue;
        if (jValue?.Value == null)
        {
            return null;
        }

        var value = jValue?.Type == JTokenType.Date ?
            jValue?.ToString("o", CultureInfo.InvariantCulture) :
            jValue?.ToString(CultureInfo.InvariantCulture);

        return new Dictionary<string, string> { { token.Path, value } };
    }

    public static async Task ForEachAsync<T>(this List<T> list, Func<T, Task> func)
    {
        // Each call is awaited before the next starts, so items run strictly in order.
        foreach (var value in list)
        {
            await func(value);
        }
    }
}
