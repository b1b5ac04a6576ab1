/*
 * Data-contract types that describe a set of editor annotations for serialization. AnnotationsData
 * only wraps the list, and each AnnotationDetails holds one annotation's shape kind, style,
 * geometry, text formatting and interaction flags as plain members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Root object that holds the annotation list; the list may be null.
    /// </summary>
    [DataContract]
    internal class AnnotationsData
    {
        [DataMember]
        internal List<AnnotationDetails>? Annotations { get; set; }
    }

    /// <summary>
    /// Colours are kept as strings and geometry as MAUI value types, so each member is a plain
    /// data-contract value.
    /// </summary>
    [DataContract]
    internal class AnnotationDetails
    {
        [DataMember]
        internal AnnotationShape AnnotationType { get; set; }

        [DataMember]
        internal string? Color { get; set; }

        [DataMember]
        internal bool IsFilled { get; set; }

        [DataMember]
        internal double StrokeThickness { get; set; }

        /// <summary>
        /// Vertices for polygon or polyline shapes.
        /// </summary>
        [DataMember]
        internal PointCollection? PolyShapePoints { get; set; }

        /// <summary>
        /// Typed as object, so any identifier value can be stored.
        /// </summary>
        [DataMember]
        internal object? AnnotationId { get; set; }

        /// <summary>
        /// Each entry is a separate sequence of points, so one annotation can hold several strokes.
        /// </summary>
        [DataMember]
        internal List<IEnumerable<PointF>>? PathList { get; set; }

        [DataMember]
        internal int LineStartIndex { get; set; }

        [DataMember]
        internal double TextScale { get; set; }

        [DataMember]
        internal double TextRotation { get; set; }

        /// <summary>
        /// Two view sizes are kept alongside Bounds.
        /// </summary>
        [DataMember]
        internal Size OldViewSize { get; set; }

        [DataMember]
        internal Size NewViewSize { get; set; }

        [DataMember]
        internal string? Text { get; set; }

        [DataMember]
        internal bool AllowDrag { get; set; }

        [DataMember]
        internal bool AllowResize { get; set; }

        [DataMember]
        internal Rect Bounds { get; set; }

        [DataMember]
        internal double Opacity { get; set; }

        [DataMember]
        internal double RotationAngle { get; set; }

        /// <summary>
        /// Flags for editing and rotating, kept with AllowDrag and AllowResize.
        /// </summary>
        [DataMember]
        internal bool IsEditable { get; set; }

        [DataMember]
        internal bool IsRotatable { get; set; }

        [DataMember]
        internal TextAlignment TextAlignment { get; set; }

        [DataMember]
        internal string? TextBackground { get; set; }

        [DataMember]
        internal string? TextColor { get; set; }

        [DataMember]
        internal double FontSize { get; set; }

        [DataMember]
        internal FontAttributes FontAttributes { get; set; }

        [DataMember]
        internal string? FontFamily { get; set; }

        [DataMember]
        internal Thickness AnnotationMargin { get; set; }
    }
}
