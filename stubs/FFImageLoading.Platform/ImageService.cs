// Stand-in for FFImageLoading.Platform (Android): the image service keeps the configuration it is initialized
// with (its HTTP client is the one images are downloaded with).
using System.Net.Http;

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public HttpClient HttpClient { get; set; }
    }
}

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public Config.Configuration Config { get; private set; } = new Config.Configuration();

        public void Initialize(Config.Configuration configuration) => Config = configuration ?? new Config.Configuration();
    }
}
