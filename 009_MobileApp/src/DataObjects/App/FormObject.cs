/*
 * One email/object pair from a form's list; its JSON keys are the property names themselves.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class FormObject
    {
        #region Properties

        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("Object")]
        public string Object { get; set; }
        #endregion

    }
}
