/*
 * View callback that receives the minor of a newly detected beacon.
 */
namespace MobileApp.Logic
{
    public interface IBeaconCoordinatorView
    {
        void NewBeaconDetected(string minor);
    }
}
