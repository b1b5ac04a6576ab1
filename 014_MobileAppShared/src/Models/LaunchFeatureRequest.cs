/*
 * Carries the name of a feature to launch, set through the constructor.
 */
namespace MobileApp.Shared.Models
{
    public class LaunchFeatureRequest
    {
        public LaunchFeatureRequest(string feature)
        {
            Feature = feature;
        }

        public string Feature { get; set; }
    }
}
