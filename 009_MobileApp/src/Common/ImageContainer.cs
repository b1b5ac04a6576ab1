/*
 * Groups an image file name and link with the page element it belongs to.
 */
using MobileApp.Common.ApiContainer;

namespace MobileApp.Common
{
    public class ImageContainer
    {
        public string FileName { get; set; }

        public string FileLink { get; set; }

        public DataContentPageElement Element { get; set; }
    }
}
