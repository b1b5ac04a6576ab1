/*
 * A Xamarin.Forms Map with display settings. It holds a content type, a circle radius of 500, a
 * zoom level of 15, overlay points, pin and path colours, and the owning page. Only
 * MapElementsReady and ShowMap are bindable, and both are false by default. The other settings are
 * plain properties, so changing them later raises no change notice. Clean does nothing unless a
 * subclass overrides it.
 */
using System.Collections.Generic;
using MobileApp.Common.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MobileApp.Ui.ViewElement;

namespace MobileApp.Ui.Extension
{
    public class MapExtended : Map
    {
        public static readonly BindableProperty MapElementsReadyProperty =
            BindableProperty.Create("MapElementsReady", typeof(bool), typeof(MapExtended), false);

        public static readonly BindableProperty ShowMapProperty =
            BindableProperty.Create("ShowMap", typeof(bool), typeof(MapExtended), false);

        public MapContentType ContentType { get; set; }
        public double CircleRadius { get; set; }
        public float ZoomLevel { get; set; }
        /// <summary>
        /// Starts as an empty list, not null, so callers can add points right away.
        /// </summary>
        public List<Position> OverlayPoints { get; set; }
        public Color PinTitleColor { get; set; }
        public Color PinSubtitleColor { get; set; }
        /// <summary>
        /// Nullable, so null can stand for no path colour chosen.
        /// </summary>
        public Color? PathColor { get; set; }
        public ContentPageExtended Page { get; set; }

        public bool MapElementsReady
        {
            get { return (bool)GetValue(MapElementsReadyProperty); }
            set { SetValue(MapElementsReadyProperty, value); }
        }

        public bool ShowMap
        {
            get { return (bool)GetValue(ShowMapProperty); }
            set { SetValue(ShowMapProperty, value); }
        }

        public MapExtended()
        {
            ContentType = MapContentType.Normal;
            CircleRadius = 500.0;
            ZoomLevel = 15;
            OverlayPoints = new List<Position>();
        }

        public virtual void Clean()
        {
        }
    }
}
