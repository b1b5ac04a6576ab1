/*
 * Deep-copies an object by a Newtonsoft.Json round trip, so only what the serializer writes and
 * reads back is copied.
 */
using Newtonsoft.Json;

namespace MobileApp.Shared.Extensions
{
    public static class ObjectExtensions
    {
        public static T Clone<T>(this T instance) where T : class, new()
        {
            var serializedInstance = JsonConvert.SerializeObject(instance);
            return JsonConvert.DeserializeObject<T>(serializedInstance);
        }
    }
}
