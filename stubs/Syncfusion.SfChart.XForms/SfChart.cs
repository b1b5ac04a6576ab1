// Stand-in for the Syncfusion.Xamarin.SfChart package: a chart view holding its axes, legend and
// series, written from its callers. It draws no plot: it shows its points as lines of the screen, one a point
// ("series: x = y", x in the axis' label format), and a point of a series that allows selection is a button that
// selects it (again: clears the selection) and raises SelectionChanged, as a touch on the column does.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : ContentView
    {
        private readonly StackLayout points = new StackLayout { Spacing = 0 };
        private ChartSeries selectedSeries;
        private int selectedIndex = -1;

        public SfChart()
        {
            Content = points;
            Series.CollectionChanged += (sender, e) =>
            {
                foreach (var series in Series)
                {
                    series.Chart = this;
                }

                Refresh();
            };
        }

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

        /// <summary>
        /// Behaviours added here do nothing in this stub, so a ChartZoomPanBehavior gives no pinch
        /// zoom or panning as it does in the Syncfusion chart.
        /// </summary>
        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

        public event EventHandler<ChartSelectionEventArgs> SelectionChanged;

        internal void Refresh()
        {
            points.Children.Clear();
            foreach (var series in Series)
            {
                var items = (series.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new System.Collections.Generic.List<object>();
                for (var i = 0; i < items.Count; i++)
                {
                    var format = series.XAxis?.LabelStyle?.LabelFormat ?? PrimaryAxis?.LabelStyle?.LabelFormat;
                    var x = Value(items[i], series.XBindingPath);
                    // Only the axis label format reaches this text. Axis Minimum, Maximum and
                    // Interval, the legend, series colours, data markers, stroke width and
                    // tooltips are stored but never read here, though the Syncfusion chart uses
                    // them when drawing.
                    var text = $"{series.Label}: {(x is IFormattable f && format != null ? f.ToString(format, CultureInfo.CurrentCulture) : x)} = {Value(items[i], series.YBindingPath)}";
                    if (!series.EnableDataPointSelection)
                    {
                        points.Children.Add(new Label { Text = text });
                        continue;
                    }

                    var (pointSeries, index) = (series, i);
                    var button = new Button { Text = (series == selectedSeries && i == selectedIndex ? "* " : "") + text };
                    button.Clicked += (sender, e) => Select(pointSeries, index);
                    points.Children.Add(button);
                }
            }
        }

        private void Select(ChartSeries series, int index)
        {
            var again = series == selectedSeries && index == selectedIndex;
            selectedSeries = again ? null : series;
            selectedIndex = again ? -1 : index;
            Refresh();
            SelectionChanged?.Invoke(this, new ChartSelectionEventArgs { SelectedSeries = series, SelectedDataPointIndex = selectedIndex });
        }

        private static object Value(object item, string path) =>
            path == null ? item : item?.GetType().GetProperty(path)?.GetValue(item);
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
        private object itemsSource;

        internal SfChart Chart { get; set; }

        /// <summary>The points; a collection that tells of its changes redraws the chart when they come.</summary>
        public object ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged before)
                {
                    before.CollectionChanged -= OnPointsChanged;
                }

                itemsSource = value;
                if (value is INotifyCollectionChanged after)
                {
                    after.CollectionChanged += OnPointsChanged;
                }

                Chart?.Refresh();
            }
        }

        private string xBindingPath, yBindingPath;

        public string XBindingPath
        {
            get => xBindingPath;
            set
            {
                xBindingPath = value;
                Chart?.Refresh();
            }
        }

        public string YBindingPath
        {
            get => yBindingPath;
            set
            {
                yBindingPath = value;
                Chart?.Refresh();
            }
        }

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

        private void OnPointsChanged(object sender, NotifyCollectionChangedEventArgs e) => Chart?.Refresh();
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
