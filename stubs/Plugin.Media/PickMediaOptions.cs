// Stand-in for the Xam.Plugin.Media package: the options of picking a photo from the gallery.
namespace Plugin.Media.Abstractions
{
    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }
}
