/*
 * Handler signature for events that carry DetectedPOIArgs.
 */
namespace MobileApp.Logic
{
    public delegate void OnDetectedPOIDelegate(object sender, DetectedPOIArgs e);
}
