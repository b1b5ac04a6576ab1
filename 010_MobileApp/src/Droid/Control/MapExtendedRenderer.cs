/*
 * Replaces the Android renderer for every Xamarin.Forms Map. It draws an overlay taken from
 * MapExtended (a circle, a polygon or a route polyline), gives pins custom icons, tracks a user
 * location marker, and builds info windows that can open a linked page. Drawing the overlay needs
 * two separate signals, OnMapReady and the "MapElementsReady" property change, and whichever
 * arrives second calls DisplayMapElements, which draws only once. The map is hidden when ready and
 * shown on a "ShowMap" property change. For pages that support landscape, orientation is unlocked
 * while the map is attached and set back to portrait on detach.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Microsoft.AppCenter.Crashes;

using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using XamarinForms = Xamarin.Forms;

using MobileApp;
using MobileApp.Resources;
using MobileApp.Leadpage;
using MobileApp.Logic;
using MobileApp.Common.Enums;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Service;
using MobileApp.Logic.Manager;
using MobileApp.Ui.Extension.WebView;
using MobileApp.Droid.Helpers;
using MobileApp.Ui.Extension;
using MobileApp.Specific.Ui;

[assembly: ExportRenderer(typeof(XamarinForms.Maps.Map), typeof(MobileApp.Droid.Control.MapExtendedRenderer))]

namespace MobileApp.Droid.Control
{
    public class MapExtendedRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter
    {
        #region private fields
        /// <summary>
        /// Null until OnMapReady delivers the GoogleMap.
        /// </summary>
        volatile GoogleMap map;
        /// <summary>
        /// These overlay settings are read from the MapExtended element in OnElementChanged and
        /// then used by DisplayMapElements.
        /// </summary>
        MapContentType contentType;
        /// <summary>
        /// A copy of the element's pins, taken when "MapElementsReady" arrives. GetCustomPin
        /// searches it to match a marker to its pin.
        /// </summary>
        List<Pin> customPins;
        double radius;
        List<Xamarin.Forms.Maps.Position> points;
        XamarinForms.Color? pathColor;
        ContentPageExtended page;
        /// <summary>
        /// Cleared when the device is not in its natural rotation at element change, which stops
        /// OnDetachedFromWindow from forcing portrait.
        /// </summary>
        bool needPortraitOrientationReset = true;
        readonly Context context;
        /// <summary>
        /// Maps a pin's CustomIcon string to its bitmap. Only bitmaps that were obtained are
        /// stored, so an icon that failed is tried again for the next pin that uses it.
        /// </summary>
        Dictionary<string, BitmapDescriptor> markerCache =
            new Dictionary<string, BitmapDescriptor>();

        /// <summary>
        /// These three flags coordinate the two readiness signals and make sure the overlay is
        /// drawn only once.
        /// </summary>
        volatile bool mapIsReady;
        volatile bool mapElementsAreReady;
        volatile bool mapElementsDisplayed;

        /// <summary>
        /// Created at the first location update while the element shows the user, then moved on
        /// later updates.
        /// </summary>
        Marker userLocationMarker;

        /// <summary>
        /// The icPin drawable, loaded on the first CreateMarker call and shared by all markers
        /// without a custom icon.
        /// </summary>
        private BitmapDescriptor markerDefault;

        #endregion

        public MapExtendedRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        #region protected methods
        protected override void OnElementChanged(ElementChangedEventArgs<XamarinForms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            // The old element is cleaned up and the click handler is removed from the map it was
            // attached to.
            if (e?.OldElement != null)
            {
                ((MapExtended)e.OldElement).Clean();
                if (map != null)
                {
                    map.InfoWindowClick -= OnInfoWindowClick;
                }
            }

            if (e.NewElement != null)
            {
                // This local hides the map field, so the GoogleMap itself is not touched in this
                // block.
                var map = (MapExtended)e.NewElement;

                contentType = map.ContentType;
                radius = map.CircleRadius;
                points = map.OverlayPoints;
                pathColor = map.PathColor;
                page = map.Page;

                // Passing this as the callback leads to OnMapReady once the Google map is
                // available.
                Control.GetMapAsync(this);

                // fix for bug with NavigationException
                if (global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.WindowService).JavaCast<IWindowManager>().DefaultDisplay.Rotation != SurfaceOrientation.Rotation0)
                {
                    needPortraitOrientationReset = false;
                }
            }

            if (e.NewElement != null && page != null && page.SupportLandscape)
            {
                // Landscape-capable pages let the activity follow the sensor while the map is
                // shown. OnDetachedFromWindow undoes this.
                MainActivity.Instance.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Unspecified;
            }
        }


        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "MapElementsReady")
            {
                mapElementsAreReady = true;
                // Pins are copied here so later info-window lookups use the set that existed when
                // the elements were declared ready.
                customPins = new List<Pin>(base.Element.Pins);
                // If OnMapReady has not run yet, drawing is left to it.
                if (mapIsReady)
                {
                    DisplayMapElements();
                }
            }
            // Add support for showing map only after OnPageSizeChanged event
            // which is triggered after OnPageClippingComplete event.
            else if (e.PropertyName == "ShowMap")
            {
                Visibility = ViewStates.Visible;
            }
        }

        protected override void OnMapReady(GoogleMap googleMap)
        {
            base.OnMapReady(googleMap);
            map = googleMap;

            // Hide map during initial loading of elements.
            Visibility = ViewStates.Invisible;

            // Removing the handler before adding it keeps a repeated OnMapReady from attaching it
            // twice.
            map.InfoWindowClick -= OnInfoWindowClick;
            map.InfoWindowClick += OnInfoWindowClick;
            // Because GetInfoWindow returns null, the map keeps its default info-window frame and
            // asks GetInfoContents for the inner view.
            map.SetInfoWindowAdapter(this);

            // Set before checking the other flag, so whichever signal comes second sees both flags
            // true.
            mapIsReady = true;
            if (mapElementsAreReady)
            {
                DisplayMapElements();
            }

            map.MyLocationChange -= MapMyLocationChange;
            map.MyLocationChange += MapMyLocationChange;
        }
        /// <summary>
        /// Set map overlay.
        /// </summary>
        void DisplayMapElements()
        {
            if (mapElementsDisplayed || map == null)
            {
                return;
            }

            // Set before drawing, so any later call returns at the guard.
            mapElementsDisplayed = true;

            // An area map draws only a circle around the first point, with radius meaning meters
            // and with no stroke.
            if (contentType == MapContentType.AreaMap && points.Count > 0)
            {
                var point = points[0];

                var circleOptions = new CircleOptions();
                circleOptions.InvokeCenter(
                    new LatLng(point.Latitude, point.Longitude));

                circleOptions.InvokeRadius(radius);
                circleOptions.InvokeFillColor(0x66FF0000);
                circleOptions.InvokeStrokeWidth(0);
                map.AddCircle(circleOptions);

            }

            // The polygon joins all points in order, with stroke width 8 and the element's
            // PathColor or else a fixed stroke color.
            if (contentType == MapContentType.ProvincePolygon && points.Count > 0)
            {
                var polygonOptions = new PolygonOptions();
                polygonOptions.InvokeFillColor(0x66FF0000);
                polygonOptions.InvokeStrokeWidth(8);

                if (pathColor != null)
                {
                    polygonOptions.InvokeStrokeColor(pathColor.Value.ToAndroid().ToArgb());
                }
                else
                {
                    polygonOptions.InvokeStrokeColor(0x660000FF);
                }

                foreach (var point in points)
                {

                    polygonOptions.Add(new LatLng(point.Latitude, point.Longitude));
                }

                map.AddPolygon(polygonOptions);
            }


            // A route draws an open polyline through all points, colored by PathColor when set.
            if (contentType == MapContentType.RoutePath && points.Count > 0)
            {
                var polylineOptions = new PolylineOptions();

                if (pathColor != null)
                {
                    polylineOptions.InvokeColor(pathColor.Value.ToAndroid().ToArgb());
                }
                else
                {
                    polylineOptions.InvokeColor(0x66FF0000);
                }

                foreach (var point in points)
                {
                    polylineOptions.Add(new LatLng(point.Latitude, point.Longitude));
                }

                map.AddPolyline(polylineOptions);
            }
        }

        /// <summary>
        /// Update marker location.
        /// </summary>
        private void MapMyLocationChange(object sender, GoogleMap.MyLocationChangeEventArgs e)
        {
            // Location updates are ignored unless the element shows the user.
            if (Element.IsShowingUser)
            {
                if (userLocationMarker == null)
                {
                    var markerOptions = new MarkerOptions();
                    markerOptions.SetPosition(
                        new LatLng(e.Location.Latitude, e.Location.Longitude));
                    markerOptions.SetTitle(GlobalResources.MyLocation);

                    userLocationMarker = map.AddMarker(markerOptions);
                }

                // Old and new positions are compared as text rounded to five decimals. Example:
                // 48.1234561 and 48.1234558 both give "48.12346" and count as unchanged.
                var markerCurrent =
                    userLocationMarker.Position.Latitude.ToString("N5", CultureInfo.InvariantCulture) + "," +
                    userLocationMarker.Position.Longitude.ToString("N5", CultureInfo.InvariantCulture);

                var positionCurrent =
                    e.Location.Latitude.ToString("N5", CultureInfo.InvariantCulture) + "," +
                    e.Location.Longitude.ToString("N5", CultureInfo.InvariantCulture);

                // Position and snippet are always updated. Only the decision to refresh an open
                // info window depends on the rounded comparison.
                userLocationMarker.Position = new LatLng(e.Location.Latitude, e.Location.Longitude);
                userLocationMarker.Snippet = positionCurrent;

                // An info window that is already open is shown again only when the rounded
                // position changed, so its text shows the new snippet.
                if (markerCurrent != positionCurrent &&
                    userLocationMarker.IsInfoWindowShown)
                {
                    userLocationMarker.ShowInfoWindow();
                }
            }
        }

        /// <summary>
        /// Every marker first gets the default icon. A MapPinExtended with a CustomIcon gets a
        /// bitmap cropped to MapPinHeight dp, taken from the cache or obtained and then cached, and
        /// falls back to the default if no bitmap is returned.
        /// </summary>
        protected override MarkerOptions CreateMarker(Pin pin)
        {
            var markerOptions = new MarkerOptions();
            markerOptions.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
            markerOptions.SetTitle(pin.Label);
            markerOptions.SetSnippet(pin.Address);

            if(markerDefault == null)
            {
                markerDefault = BitmapDescriptorFactory.FromResource(Resource.Drawable.icPin);
            }

            markerOptions.SetIcon(markerDefault);
            var customPin = pin as MapPinExtended;

            if (customPin != null)
            {
                // use custom
                BitmapDescriptor marker = null;

                if (!string.IsNullOrEmpty(customPin.CustomIcon))
                {
                    if (markerCache.ContainsKey(customPin.CustomIcon))
                    {
                        marker = markerCache[customPin.CustomIcon];
                    }
                    else
                    {
                        var imageBitmapForPin = AndroidHelper.GetBitmapFromUrl(
                            System.IO.Path.GetFileName(customPin.CustomIcon),
                            ExternalApi.PictureAbsolutePathCropHeight(
                                customPin.CustomIcon,
                                AndroidHelper.GetPixelsFromDp(SpecificUiConstants.MapPinHeight), 1)

                        );

                        if (imageBitmapForPin != null)
                        {
                            marker = BitmapDescriptorFactory.FromBitmap(imageBitmapForPin);
                            markerCache.Add(customPin.CustomIcon, marker);
                        }
                    }
                }

                // in case custom image is not found
                marker = marker ?? markerDefault;

                markerOptions.SetIcon(marker);
            }

            return markerOptions;
        }

        /// <summary>
        /// Navigate to page if touch on info window of a marker
        /// with content.
        /// </summary>
        void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            // Markers are matched to pins by position. Markers without a matching MapPinExtended
            // do nothing.
            var customPin = GetCustomPin(e.Marker);
            if (customPin == null)
            {
                return;
            }


            // A LinkedPageId of 0 means the pin links to no page.
            if (customPin.LinkedPageId != default(long))
            {
                var trackedPage = new
                    MobileApp.Helpers.NavigationHelper.TrackedPage
                {
                    LinkedPageId = customPin.LinkedPageId,

                    AnalyticsCategory =
                        AnalyticsEvent.Category.UserAction,
                    AnalyticsEventName =
                        AnalyticsEvent.EventName.UserAction.PagePushedOnMapPinTap,
                    PageAnimation =
                        PageAnimationType.Normal
                };

                // Navigation is tracked as a user action of the kind "page pushed on map pin tap".
                MobileApp.Helpers.NavigationHelper.
                    FindAndPushMatchingPage(trackedPage);

            }

        }

        /// <summary>
        /// Builds the inner view of an info window for a MapPinExtended marker. Title, address,
        /// content image and thumbnail views are hidden when their values are empty, and the
        /// redirect icon is hidden when no page is linked. Returning null makes the map show its
        /// default contents.
        /// </summary>
        public global::Android.Views.View GetInfoContents(Marker marker)
        {
            var inflater = global::Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            if (inflater != null)
            {
                global::Android.Views.View view;

                var customPin = GetCustomPin(marker);
                if (customPin == null)
                {
                    return null;
                }

                if (customPin.MarkerId != null && customPin.MarkerId.ToString() == "telmerix")
                {
                    view = inflater.Inflate(Resource.Layout.MapInfoWindow, null);
                }
                else
                {
                    view = inflater.Inflate(Resource.Layout.MapInfoWindow, null);
                }

                // The view IDs below must exist in the MapInfoWindow layout, or the calls on them
                // would fail.
                var infoLabel = view.FindViewById<TextView>(Resource.Id.MapInfoLabel);
                var infoAddress = view.FindViewById<TextView>(Resource.Id.MapInfoAddress);
                var infoContentImage = view.FindViewById<ImageView>(Resource.Id.MapInfoContentImage);
                var infoContentThumbnail = view.FindViewById<ImageView>(Resource.Id.MapInfoContentThumbnail);
                var mapInfoRedirect = view.FindViewById<ImageView>(Resource.Id.MapInfoRedirect);

                if (!string.IsNullOrEmpty(marker.Title))
                {
                    infoLabel.Text = marker.Title;
                    infoLabel.SetTextColor(AndroidHelper.ConvertToAndroidColor(XamarinForms.Color.Black));
                }
                else
                {
                    infoLabel.Visibility = ViewStates.Gone;
                }

                if (!string.IsNullOrEmpty(marker.Snippet))
                {
                    infoAddress.Text = marker.Snippet;
                    infoAddress.SetTextColor(AndroidHelper.ConvertToAndroidColor(XamarinForms.Color.Black));
                }
                else
                {
                    infoAddress.Visibility = ViewStates.Gone;
                }

                // The content image is cropped to 200 by 50 dp before it is shown.
                if (!string.IsNullOrEmpty(customPin.ContentImage))
                {
                    var imageBitmapForContent = AndroidHelper.GetBitmapFromUrl(
                        System.IO.Path.GetFileName(customPin.ContentImage),
                        ExternalApi.PictureAbsolutePathCropWidthHeight(
                            customPin.ContentImage,
                            AndroidHelper.GetPixelsFromDp(200), AndroidHelper.GetPixelsFromDp(50), 1)
                        );

                    if (imageBitmapForContent == null)
                    {
                        imageBitmapForContent = BitmapFactory.DecodeFile("ic_launcher");
                    }
                    infoContentImage.SetImageBitmap(imageBitmapForContent);
                }
                else
                {
                    infoContentImage.Visibility = ViewStates.Gone;
                }

                if (!string.IsNullOrEmpty(customPin.ContentThumbnail))
                {
                    var imageBitmapForContentThumbnail = AndroidHelper.GetBitmapFromUrl(
                        System.IO.Path.GetFileName(customPin.ContentThumbnail),
                        ExternalApi.PictureAbsolutePathCropWidth(
                            customPin.ContentThumbnail,
                            AndroidHelper.GetPixelsFromDp(SpecificUiConstants.MapPinContentThumbnailWidth), 1)
                        );

                    if (imageBitmapForContentThumbnail == null)
                    {
                        imageBitmapForContentThumbnail =
                            BitmapFactory.DecodeFile("ic_launcher");
                    }

                    infoContentThumbnail.SetImageBitmap(imageBitmapForContentThumbnail);
                }
                else
                {
                    infoContentThumbnail.Visibility = ViewStates.Gone;
                }

                // The redirect icon matches OnInfoWindowClick, which only navigates when
                // LinkedPageId is nonzero.
                if (customPin.LinkedPageId == default(long))
                {
                    mapInfoRedirect.Visibility = ViewStates.Gone;
                }

                return view;
            }

            return null;
        }

        /// <summary>
        /// Null keeps the platform's default info-window frame around the view from
        /// GetInfoContents.
        /// </summary>
        public global::Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }
        #endregion

        #region private methods
        private MapPinExtended GetCustomPin(Marker marker)
        {
            if (marker == null)
            {
                return null;
            }

            // Coordinates must be exactly equal. When several pins share a position, the first in
            // the list wins.
            var pinInfo = customPins.Find(p =>
                p.Position.Latitude == marker.Position.Latitude
                && p.Position.Longitude == marker.Position.Longitude
            );

            return pinInfo as MapPinExtended;
        }

        protected override void OnDetachedFromWindow()
        {
            // Portrait is restored only for landscape-capable pages, and only when the map was
            // first shown in the natural rotation.
            if (page != null && page.SupportLandscape && needPortraitOrientationReset)
            {
                MainActivity.Instance.RequestedOrientation =
                    global::Android.Content.PM.ScreenOrientation.Portrait;
            }

            base.OnDetachedFromWindow();
        }
        #endregion
    }
}
