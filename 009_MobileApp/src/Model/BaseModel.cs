/*
 * Gives every derived model a ToJson that serializes its runtime instance with Newtonsoft.
 */
using Newtonsoft.Json;

namespace MobileApp.Model
{
    public abstract class BaseModel
    {
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
