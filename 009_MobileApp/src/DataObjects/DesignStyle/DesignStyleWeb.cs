/*
 * Web style holding a single CSS string under the key css.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
    public class DesignStyleWeb
    {
        #region Public Properties 
        [JsonProperty("css")]
        public string Css { get; set; }
        #endregion
    }
}
