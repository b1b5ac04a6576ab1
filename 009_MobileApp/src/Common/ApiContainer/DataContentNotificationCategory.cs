/*
 * Notification category read from JSON: a numeric id, a name and a private flag, mapped from the
 * short keys "id", "n" and "p".
 */
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Helper;
using MobileApp.Logic;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DataContentNotificationCategory
    {
        #region Properties
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("n")]
        public string Name { get; set; }

        [JsonProperty("p")]
        public bool IsPrivateCategory { get; set; }
        #endregion
    }
}
