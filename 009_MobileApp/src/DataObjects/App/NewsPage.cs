/*
 * Page that also carries a list of news elements under the JSON key news; the constructor starts
 * that list empty, so it is not null when the key is absent.
 */
namespace MobileApp.DataObjects.App
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class NewsPage : Page
    {
        public NewsPage()
            : base()
        {
            News = new List<ElementNews>();
        }
        [JsonProperty("news")]
        public List<ElementNews> News { get; set; }
    }
}
