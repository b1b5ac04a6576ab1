/*
 * Message with a numeric id and text content, read from the JSON keys "id" and "c" and carried in
 * DataContent.Message.
 */
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Helper;
using MobileApp.Logic;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DataContentMessage
    {
        #region Properties
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("c")]
        public string Content { get; set; }
        #endregion
    }
}
