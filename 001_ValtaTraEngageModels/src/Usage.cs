/*
 * Chart data for usage. Usage holds axis titles, a y-axis maximum, a date range and two point
 * lists. One list holds plain usage points. The other holds invoice points that extend them with
 * alternate text values, series name and order, a display style and average daily usage.
 */
using System;
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    /// <summary>
    /// Chart series kinds; note UsageData.ChartType is a string, not this enum.
    /// </summary>
    public enum SeriesType
    {
        Column,
        StackingColumn,
        Pie,
        Line,
        Bar,
        StackingBar,
        StackingArea,
    }

    public class Usage : BaseModel
    {
        public string XAxisTitle { get; set; }
        public string YAxisTitle { get; set; }
        public string YAxisMeasure { get; set; }
        public double MaxYAxisValue { get; set; }
        public string RangeStartDate { get; set; }
        public string RangeEndDate { get; set; }
        /// <summary>
        /// Both lists start empty, so points can be added to a new Usage without a null check.
        /// </summary>
        public List<InvoiceUsage> InvoiceUsage { get; set; } = new List<InvoiceUsage>();
        public IList<UsageData> UsageChartData { get; set; } = new List<UsageData>();
    }

    public class UsageData
    {
        public int UtlAccountId { get; set; }
        public string Category { get; set; }
        public string Tooltip { get; set; }
        public DateTime ReadDateTime { get; set; }
        public string Color { get; set; }
        public decimal ReadValue { get; set; }
        public double Cost { get; set; }
        public string ChartType { get; set; }
    }

    /// <summary>
    /// Inherits every UsageData field; the Alt members hold text forms beside the numeric values.
    /// </summary>
    public class InvoiceUsage : UsageData
    {
        public string ReadValueAlt { get; set; } 
        public string SeriesName { get; set; }
        public string SeriesOrder { get; set; }
        public string CategoryAlt { get; set; }
        public string DisplayStyle { get; set; }
        public decimal AvgDailyUsage { get; set; }
        public string AvgDailyUsageAlt { get; set; }
    }
}
