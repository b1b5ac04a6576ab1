/*
 * Keeps one static, process-wide list of identified jobs. Jobs are appended without any check, and
 * GetJob scans the list in insertion order, returning the first match or null. For example, with
 * two entries sharing id 3, GetJob(3) returns the one added first.
 */
using System.Collections.Generic;

namespace MobileApp.Droid.Helpers.PeriodicJob
{
    public static class QuickPeriodicJobCollection
    {
        public static List<QuickPeriodicJob> Jobs { get; private set; } = new List<QuickPeriodicJob>();

        public static void AddJob(QuickPeriodicJob qpj)
        {
            Jobs.Add(qpj);
        }

        public static void AddJobs(List<QuickPeriodicJob> qpjs)
        {
            Jobs.AddRange(qpjs);
        }

        public static QuickPeriodicJob GetJob(int jobId)
        {
            foreach (QuickPeriodicJob job in Jobs)
            {
                if (job.JobId == jobId)
                {
                    return job;
                }
            }

            return null;
        }
    }
}
