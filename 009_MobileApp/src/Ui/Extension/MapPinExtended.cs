/*
 * A map Pin that also carries a linked page id, a custom icon, an image and a thumbnail string.
 */
using Xamarin.Forms.Maps;

namespace MobileApp.Ui.Extension
{
    public class MapPinExtended : Pin
    {
        public int LinkedPageId { get; set; }
        public string CustomIcon { get; set; }
        public string ContentImage { get; set; }
        public string ContentThumbnail { get; set; }
    }
}
