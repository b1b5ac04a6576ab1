/*
 * Declares one read-only string property that exposes the app version.
 */
namespace MobileApp
{
    public interface IInfoService
    {
        string AppVersion { get; }
    }
}
