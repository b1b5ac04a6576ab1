// Stand-in for the Syncfusion.Xamarin.SfChart package: a chart view holding its axes, legend and
// series, written from its callers. It draws nothing; the series keep the data they are given.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : View
    {
        public static readonly BindableProperty PrimaryAxisProperty =
            BindableProperty.Create(nameof(PrimaryAxis), typeof(ChartAxis), typeof(SfChart));

        public static readonly BindableProperty SecondaryAxisProperty =
            BindableProperty.Create(nameof(SecondaryAxis), typeof(ChartAxis), typeof(SfChart));

        public static readonly BindableProperty LegendProperty =
            BindableProperty.Create(nameof(Legend), typeof(ChartLegend), typeof(SfChart));

        public ChartAxis PrimaryAxis
        {
            get { return (ChartAxis)GetValue(PrimaryAxisProperty); }
            set { SetValue(PrimaryAxisProperty, value); }
        }

        public ChartAxis SecondaryAxis
        {
            get { return (ChartAxis)GetValue(SecondaryAxisProperty); }
            set { SetValue(SecondaryAxisProperty, value); }
        }

        public ChartLegend Legend
        {
            get { return (ChartLegend)GetValue(LegendProperty); }
            set { SetValue(LegendProperty, value); }
        }

        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();

        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

        public event EventHandler<ChartSelectionEventArgs> SelectionChanged;
    }

    public class ChartBehavior
    {
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
    }

    public class ChartAxisTitle
    {
        public string Text { get; set; }
    }

    public class ChartAxisLabelStyle
    {
        public string LabelFormat { get; set; }
    }

    public abstract class ChartAxis
    {
        public ChartAxisTitle Title { get; set; } = new ChartAxisTitle();

        public ChartAxisLabelStyle LabelStyle { get; set; } = new ChartAxisLabelStyle();

        public bool ShowMajorGridLines { get; set; } = true;

        public bool IsVisible { get; set; } = true;
    }

    public enum DateTimeIntervalType
    {
        Auto,
        Months
    }

    public class DateTimeAxis : ChartAxis
    {
        public DateTime? Minimum { get; set; }

        public DateTime? Maximum { get; set; }

        public double? Interval { get; set; }

        public DateTimeIntervalType IntervalType { get; set; }
    }

    public class NumericalAxis : ChartAxis
    {
        public double? Minimum { get; set; }

        public double? Maximum { get; set; }

        public double? Interval { get; set; }
    }

    public enum LegendPlacement
    {
        Top,
        Bottom
    }

    public class ChartLegend
    {
        public LegendPlacement DockPosition { get; set; } = LegendPlacement.Top;

        public bool ToggleSeriesVisibility { get; set; }
    }

    public enum ChartLegendIcon
    {
        SeriesType,
        Rectangle
    }

    public class ChartDataMarker
    {
        public Color MarkerColor { get; set; }

        public Color MarkerBorderColor { get; set; }

        public double MarkerHeight { get; set; }

        public double MarkerWidth { get; set; }

        public bool ShowLabel { get; set; } = true;

        public bool ShowMarker { get; set; }
    }

    public abstract class ChartSeries
    {
        public object ItemsSource { get; set; }

        public string XBindingPath { get; set; }

        public string YBindingPath { get; set; }

        public string Label { get; set; }

        public bool IsVisibleOnLegend { get; set; } = true;

        public bool EnableAnimation { get; set; }

        public bool EnableDataPointSelection { get; set; }

        public bool EnableTooltip { get; set; }

        public ChartLegendIcon LegendIcon { get; set; }

        public Color Color { get; set; }

        public Color SelectedDataPointColor { get; set; }

        public ChartAxis XAxis { get; set; }

        public ChartDataMarker DataMarker { get; set; }
    }

    public class ColumnSeries : ChartSeries
    {
    }

    public class LineSeries : ChartSeries
    {
        public double StrokeWidth { get; set; } = 1;
    }

    public class ChartSelectionEventArgs : EventArgs
    {
        public ChartSeries SelectedSeries { get; set; }

        public int SelectedDataPointIndex { get; set; } = -1;
    }
}

namespace Syncfusion.RangeNavigator.XForms
{
    public class RangeChangedEventArgs : EventArgs
    {
        public DateTime ViewRangeStartDate { get; set; }

        public DateTime ViewRangeEndDate { get; set; }
    }
}
