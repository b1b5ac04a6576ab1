/*
 * Extension that converts an object to T by deserializing its ToString text as JSON. A null object
 * gives default(T).
 */
using Newtonsoft.Json;

namespace Application.Shared.Helpers
{
    public static class DeserializationHelpers
    {
        public static T DeserializeData<T>(this object data)
        {
            if (data is null) return default;
            return JsonConvert.DeserializeObject<T>(data.ToString());
        }
    }
}
