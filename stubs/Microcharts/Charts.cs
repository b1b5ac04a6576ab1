// Stand-in for the Microcharts package: chart entries and chart kinds, written from their callers.
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    /// <summary>
    /// One value of a chart with its label and colours.
    /// </summary>
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; } = SKColors.Black;

        public SKColor ValueLabelColor { get; set; } = SKColors.Black;
    }

    public enum GraphPosition
    {
        AutoFill
    }

    /// <summary>
    /// The data and scale a chart draws.
    /// </summary>
    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; } = Enumerable.Empty<ChartEntry>();

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public float LabelTextSize { get; set; } = 16;

        public float MinValue { get; set; }

        public float MaxValue { get; set; }
    }

    public class LineChart : Chart
    {
        public float LineSize { get; set; } = 3;

        public float PointSize { get; set; } = 14;
    }

    public class RadarChart : Chart
    {
        public float BorderLineSize { get; set; } = 2;

        public float LineSize { get; set; } = 3;

        public float PointSize { get; set; } = 14;
    }

    public class DonutChart : Chart
    {
        public float HoleRadius { get; set; }

        public GraphPosition GraphPosition { get; set; } = GraphPosition.AutoFill;
    }
}
