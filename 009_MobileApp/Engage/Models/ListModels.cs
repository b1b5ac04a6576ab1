using System;
using Xamarin.Forms;

namespace MobileApp.Models
{
    /// <summary>
    /// What a list row shows in its two or three columns, and where: the columns and alignments
    /// are swapped for right-to-left languages.
    /// </summary>
    public abstract class ListRowModel
    {
        public int ColumnOne { get; set; }

        public int ColumnTwo { get; set; }

        public LayoutOptions ColumnOneDirection { get; set; }

        public LayoutOptions ColumnTwoDirection { get; set; }

        public TextAlignment XTextAlignment { get; set; }
    }

    /// <summary>One transaction of the statements list.</summary>
    public class StatementModel : ListRowModel
    {
        public long Id { get; set; }

        public string TranType { get; set; }

        public string TranDate { get; set; }

        public string Descr { get; set; }

        public string TranAmount { get; set; }

        public string Icon { get; set; }

        /// <summary>An invoice row opens its document when tapped.</summary>
        public bool IsDownloadable { get; set; }
    }

    /// <summary>One notification of the notifications list: the date in the first column, the unread bell in the third.</summary>
    public class NotificationsModel : ListRowModel
    {
        public int Id { get; set; }

        public string NotificationType { get; set; }

        public string Title { get; set; }

        public string Day { get; set; }

        public string DayOfWeek { get; set; }

        public string Descr { get; set; }

        public string Icon { get; set; }

        public Color BGColor { get; set; }

        public int ColumnThree { get; set; }

        public LayoutOptions ColumnThreeDirection { get; set; }
    }

    /// <summary>One upcoming payment of the recurring payment schedule.</summary>
    public class RecurringPaymentsModel : ListRowModel
    {
        public string Amount { get; set; }

        public string DueDate { get; set; }

        public string Status { get; set; }
    }

    /// <summary>
    /// One point of the usage chart: its month (X) and the usage read (Y), with the texts the page
    /// shows for them when the point is selected.
    /// </summary>
    public class UsageModel
    {
        public UsageModel(DateTime xValue, string xValueDisplay, decimal yValue, string yValueDisplay, decimal avgDailyUsage, string avgDailyUsageDisplay)
        {
            XValue = xValue;
            XValueDisplay = xValueDisplay;
            YValue = yValue;
            YValueDisplay = yValueDisplay;
            AvgDailyUsage = avgDailyUsage;
            AvgDailyUsageDisplay = avgDailyUsageDisplay;
        }

        public DateTime XValue { get; }

        public string XValueDisplay { get; }

        public decimal YValue { get; }

        public string YValueDisplay { get; }

        public decimal AvgDailyUsage { get; }

        public string AvgDailyUsageDisplay { get; }
    }
}
