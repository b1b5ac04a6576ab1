/*
 * Per-point settings: minor, number of close readings needed, and the accuracy threshold for
 * firing.
 */
namespace MobileApp.Logic
{
    public class BeaconDetectionPoint
    {
        public string Minor { get; set; }
        public int BeaconFiredAfterMin { get; set; }
        public double BeaconFiredAccuracy { get; set; }
    }
}
