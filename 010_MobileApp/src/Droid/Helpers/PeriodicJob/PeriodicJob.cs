/*
 * Base type for jobs. Subclasses implement Execute, which receives a callback object.
 */
namespace MobileApp.Droid.Helpers.PeriodicJob
{
    public abstract class PeriodicJob
    {
        public abstract void Execute(IQuickJobFinishedCallback callback);
    }
}
