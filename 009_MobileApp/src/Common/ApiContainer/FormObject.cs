/*
 * Form payload with an email and an object string, both mapped by Newtonsoft.Json under the keys
 * Email and Object.
 */
namespace MobileApp.Common.ApiContainer
{
    using System;
    using Newtonsoft.Json;

    public class FormObject
    {
        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("Object")]
        public string Object { get; set; }
    }
}
