/*
 * Describes one image: its id, its URL, a loaded Xamarin.Forms source, its pixel size and its page
 * element.
 */
namespace MobileApp.Common.ApiContainer
{
    using Xamarin.Forms;

    public class ImageItem
    {
        public int ImageId { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Kept apart from ImageUrl so a loaded source can be stored next to the URL it came from.
        /// </summary>
        public ImageSource Source { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public DataContentPageElement DataElement { get; set; }
    }
}
