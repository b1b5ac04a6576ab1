/*
 * Pairs an integer identifier with a job so the static collection can look the job up by that
 * identifier.
 */
namespace MobileApp.Droid.Helpers.PeriodicJob
{
    public class QuickPeriodicJob
    {
        public int JobId { get; set; }

        public PeriodicJob Job { get; set; }

        public QuickPeriodicJob(int jobId, PeriodicJob job)
        {
            this.JobId = jobId;
            this.Job = job;
        }
    }
}
