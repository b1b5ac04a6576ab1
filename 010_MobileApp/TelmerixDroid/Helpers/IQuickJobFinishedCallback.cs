namespace MobileApp.Droid.Helpers.PeriodicJob
{
    /// <summary>
    /// What a periodic job reports its completion through (PeriodicJob.Execute); no job in the head reports
    /// anything through it yet.
    /// </summary>
    public interface IQuickJobFinishedCallback
    {
    }
}
