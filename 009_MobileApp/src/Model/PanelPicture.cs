using Newtonsoft.Json;
using System;
using System.IO;
using Xamarin.Forms;

namespace MobileApp.Model
{
    /// <summary>
    /// Carries one base64-encoded picture of a group and exposes it as an image source that
    /// Xamarin.Forms can display.
    /// </summary>
    public class PanelPicture
    {
        [JsonProperty("group")]
        public int Group { get; set; }

        [JsonProperty("picture_id")]
        public string PictureId { get; set; }

        [JsonProperty("picture_data")]
        public string PictureData { get; set; }

        [JsonIgnore]
        public ImageSource Image => ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(PictureData)));
    }
}
