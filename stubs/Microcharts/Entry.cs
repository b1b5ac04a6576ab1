// Stand-in for the Microcharts package: Entry, the name older callers use for a chart entry.
namespace Microcharts
{
    /// <summary>
    /// One value of a chart, under the name of the package's earlier versions.
    /// </summary>
    public class Entry : ChartEntry
    {
        public Entry(float value)
            : base(value)
        {
        }
    }
}
