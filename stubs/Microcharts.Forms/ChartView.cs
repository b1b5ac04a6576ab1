// Stand-in for the Microcharts.Forms package: the view that shows a Microcharts chart.
using Xamarin.Forms;

namespace Microcharts.Forms
{
    /// <summary>
    /// A plain view holding the chart it shows.
    /// </summary>
    public class ChartView : View
    {
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView));

        public Chart Chart
        {
            get { return (Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }
    }
}
