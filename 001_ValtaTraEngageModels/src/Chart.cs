/*
 * Describes a chart: a title, one x axis, any number of y axes and data series of points. A Series
 * names its y axis through AxisName, which is matched against the Name inherited from Axis, rather
 * than holding the axis itself.
 */
using System;
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class Chart:BaseModel
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string ChartType { get; set; }
        public XAxis XAxis { get; set; }
        public IEnumerable<YAxis> YAxis { get; set; }
        public IEnumerable<Series> Series { get; set; }
    }

   

    public class Axis
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string ValueType { get; set; }
        public string LabelFormat { get; set; }
    }
    


    public class YAxis:Axis
    {
        /// <summary>
        /// Not nullable, so an unset range reads as 0 to 0.
        /// </summary>
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public bool YAxisOpposite { get; set; }
    }

    public class XAxis:Axis
    {
        public string[] Categories { get; set; }
    }

    public class Series
    {
        public string Name { get; set; }
        public int SeriesOrder { get; set; }
        public SeriesType SeriesType { get; set; }
        public string AxisName { get; set; }
        public IEnumerable<DataPoint> Data { get; set; }
    }

    public class DataPoint
    {
        /// <summary>
        /// Typed as object, so any x value type fits, while YValue is always a double.
        /// </summary>
        public object XValue { get; set; }
        public double YValue { get; set; }
        public string Color { get; set; }
        public string Tooltip { get; set; }
    }
}
