/*
 * Bridges an extended MAUI map to Google Maps on Android. PlatformViewReady asks for the GoogleMap
 * asynchronously. OnMapReady stores the map, hides the view, hooks up click and location events
 * and makes this object the info window adapter. Overlays (circle, region polygon or route
 * polyline) and pin markers are drawn only after both OnMapReady and MapElementsReady have run, in
 * either order, and only once. Each marker is tied back to its pin through the pin's MarkerId,
 * which the click handlers and the info window contents use. Marker icons and info window images
 * are cached in dictionaries for the life of the wrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Maps.Handlers;
using MobileApp.Common.Enums;
using MobileApp.Logic.Services;
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using MobileApp.Ui.Extendeds;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Managers;
using MobileApp.Ui.Navigation;
using Color = Microsoft.Maui.Graphics.Color;
using Path = System.IO.Path;

namespace MobileApp.Platforms.Android.Handlers
{
    public class ExtendedMapWrapper : Java.Lang.Object, IOnMapReadyCallback, GoogleMap.IInfoWindowAdapter
    {
        /// <summary>
        /// Width and height in pixels that every marker bitmap is scaled to, for both the default
        /// pin and custom icons.
        /// </summary>
        const int MarkerSize = 100;

        MapView map;
        PlatformControls.IExtendedMap extendedMap;
        private MapContentType contentType;
        private double circleRadius;
        private IList<Location> overlayPoints;
        private Color pathColor;

        /// <summary>
        /// Holds the pin markers added by the last DisplayMapElements run so they can be removed
        /// before new ones are added. The user location marker is kept separately and is not in
        /// this list.
        /// </summary>
        private List<Marker> Markers { get; } = [];
        private GoogleMap googleMap;
        /// <summary>
        /// The two readiness flags let OnMapReady and MapElementsReady arrive in either order:
        /// whichever runs second sees the other flag set and triggers the drawing.
        /// </summary>
        private volatile bool mapIsReady;
        private volatile bool mapElementsAreReady;
        /// <summary>
        /// Set at the start of DisplayMapElements, and nothing here resets it, so overlays and pins
        /// are drawn at most once per wrapper.
        /// </summary>
        private volatile bool mapElementsDisplayed;

        /// <summary>
        /// Created lazily on the first location update received while the map is showing the user.
        /// </summary>
        private Marker userLocationMarker;
        /// <summary>
        /// Decoded from the pin drawable and scaled on the first CreateMarker call. It is then
        /// reused for every marker and as the fallback when a custom icon cannot be loaded.
        /// </summary>
        private BitmapDescriptor markerDefault;

        private bool supportLandscape;

        /// <summary>
        /// Keyed by the full CustomIcon string. Only successful loads are stored, so an icon that
        /// failed to load is fetched again for the next marker that uses it.
        /// </summary>
        private Dictionary<string, BitmapDescriptor> markerCache = [];

        /// <summary>
        /// Keyed by file name only, so two thumbnail URLs ending in the same file name share one
        /// bitmap. A null result is stored as well, and later lookups fall back to the launcher
        /// image without loading again.
        /// </summary>
        private Dictionary<string, Bitmap> contentThumbnailCache = [];

        /// <summary>
        /// Same keying as the thumbnail cache: file name only, with null results stored too.
        /// </summary>
        private Dictionary<string, Bitmap> contentImageCache = [];

        /// <summary>
        /// Stays true only when the display rotation was Rotation0 when the wrapper was built.
        /// DisconnectHandler uses it to decide whether to force portrait back.
        /// </summary>
        bool needPortraitOrientationReset = true;

        public ExtendedMapWrapper(MapView map, PlatformControls.IExtendedMap extendedMap)
        {
            this.extendedMap = extendedMap;
            this.map = map;
            // If the window service or its display is unavailable, the rotation is treated as
            // Rotation0, which leaves the portrait reset enabled.
            var deviceOrientation = (Application.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>())?.DefaultDisplay?.Rotation ?? SurfaceOrientation.Rotation0;

            if (deviceOrientation != SurfaceOrientation.Rotation0) needPortraitOrientationReset = false;
        }
        public MapContentType ContentType { get => contentType; set => contentType = value; }
        public double CircleRadius { get => circleRadius; set => circleRadius = value; }
        public IList<Location> OverlayPoints { get => overlayPoints!; set => overlayPoints = value; }
        public Color PathColor { get => pathColor!; set => pathColor = value; }
        /// <summary>
        /// Setting true unlocks full-sensor rotation on the current activity, if there is one.
        /// Setting false changes nothing here; portrait is restored only in DisconnectHandler.
        /// </summary>
        public bool SupportLandscape
        {
            get => supportLandscape;
            set
            {
                supportLandscape = value;

                if (supportLandscape)
                {
                    var activity = ActivityStateManager.Default.GetCurrentActivity();

                    if (activity != null)
                    {
                        activity.RequestedOrientation = ScreenOrientation.FullSensor;
                    }
                }
            }
        } // external setting

        /// <summary>
        /// GetMapAsync later calls OnMapReady on this object with the GoogleMap instance.
        /// </summary>
        public void PlatformViewReady(MapView mapReference)
        {
            this.map = mapReference;
            mapReference.GetMapAsync(this);
        }

        /// <summary>
        /// Property changes are ignored, so overlays and pins keep the values present when
        /// DisplayMapElements ran.
        /// </summary>
        public void UpdateValue(MapView map, String property)
        {
        }

        public void DisconnectHandler(MapView platformView)
        {
            // Portrait is forced only when landscape had been enabled and the wrapper started in
            // Rotation0. For example, a wrapper created while the device was rotated 90 degrees
            // leaves the orientation as it is.
            if (platformView != null && supportLandscape && needPortraitOrientationReset)
            {
                ((Activity)MainActivity.Instance)!.RequestedOrientation = ScreenOrientation.Portrait;
            }

            // Detaches the three handlers attached in OnMapReady. The info window adapter stays
            // set on the map.
            if (googleMap != null)
            {
                googleMap.InfoWindowClick -= OnInfoWindowClick;
                googleMap.MyLocationChange -= MapMyLocationChange;
                googleMap.MarkerClick -= GoogleMap_MarkerClick;
            }
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            if (this.googleMap != null)
            {
                // The map stays invisible until ShowMap is called; nothing in OnMapReady or the
                // drawing code makes it visible.
                map.Visibility = ViewStates.Invisible;

                // Removing before adding keeps exactly one subscription even if OnMapReady runs
                // more than once; the same pattern is used for the other two events.
                this.googleMap.InfoWindowClick -= OnInfoWindowClick;
                this.googleMap.InfoWindowClick += OnInfoWindowClick;
                this.googleMap.SetInfoWindowAdapter(this);

                mapIsReady = true;

                // Covers the case where MapElementsReady ran before the map was available.
                if (mapElementsAreReady)
                {
                    DisplayMapElements();
                }

                this.googleMap.MyLocationChange -= MapMyLocationChange;
                this.googleMap.MyLocationChange += MapMyLocationChange;

                this.googleMap.MarkerClick -= GoogleMap_MarkerClick;
                this.googleMap.MarkerClick += GoogleMap_MarkerClick;
            }
        }

        /// <summary>
        /// Handled takes the pin's SendMarkerClick result, which decides whether Google Maps goes
        /// on with its default marker behaviour. Markers without a matching pin, such as the user
        /// location marker, leave the event untouched.
        /// </summary>
        private void GoogleMap_MarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            var customPin = GetCustomPin(e.Marker);
            if (customPin == null)
            {
                return;
            }

            var pinClicked = customPin.SendMarkerClick();

            e.Handled = pinClicked;
        }

        /// <summary>
        /// Called when the overlay data and pins are set. Drawing starts here only if OnMapReady
        /// has already run; otherwise OnMapReady starts it.
        /// </summary>
        public void MapElementsReady()
        {
            mapElementsAreReady = true;

            if (mapIsReady)
            {
                DisplayMapElements();
            }
        }

        public void ShowMap()
        {
            map.Visibility = ViewStates.Visible;
        }

        private void DisplayMapElements()
        {
            // Returns without drawing if the elements were already drawn or either map object is
            // still missing. In the second case a later call can still draw them, because the
            // displayed flag is not yet set.
            if (mapElementsDisplayed || map == null || googleMap == null)
            {
                return;
            }

            mapElementsDisplayed = true;

            // CIRCLE
            if (contentType == MapContentType.Circle && overlayPoints.Count > 0)
            {
                // The circle's centre is the first overlay point and its radius is CircleRadius in
                // metres. A stroke width of zero draws the circle with no outline.
                Location location = extendedMap.OverlayPoints[0];

                CircleOptions circleOptions = new();
                circleOptions.InvokeCenter(new LatLng(location.Latitude, location.Longitude));
                circleOptions.InvokeRadius(circleRadius);
                circleOptions.InvokeFillColor(0x66FF0000);
                circleOptions.InvokeStrokeWidth(0f);

                googleMap.AddCircle(circleOptions);
            }

            // REGION
            if (contentType == MapContentType.Region && overlayPoints.Count > 0)
            {
                // The stroke colour comes from PathColor when it is set; otherwise a fixed ARGB
                // constant is used. The fill colour is always the same constant.
                const int strokeWidth = 8;
                PolygonOptions polygonOptions = new();

                polygonOptions.InvokeFillColor(0x66FF0000);
                polygonOptions.InvokeStrokeWidth(strokeWidth);

                if (pathColor != null)
                {
                    polygonOptions.InvokeStrokeColor(pathColor.ToAndroid().ToArgb());
                }
                else
                {
                    polygonOptions.InvokeStrokeColor(0x660000FF);
                }


                // Each overlay point becomes a polygon vertex in list order, and Google Maps
                // closes the shape between the last point and the first.
                foreach (Location location in overlayPoints)
                {
                    polygonOptions.Add(new LatLng(location.Latitude, location.Longitude));
                }

                googleMap.AddPolygon(polygonOptions);
            }

            // ROUTE
            if (contentType == MapContentType.Route && overlayPoints.Count > 0)
            {
                // Draws a line through the overlay points in list order with the default width.
                // PathColor overrides the fallback colour constant.
                PolylineOptions polylineOptions = new();

                if (pathColor != null)
                {
                    polylineOptions.InvokeColor(pathColor.ToAndroid().ToArgb());
                }
                else
                {
                    polylineOptions.InvokeColor(0x66FF0000);
                }

                foreach (Location location in overlayPoints)
                {
                    polylineOptions.Add(new LatLng(location.Latitude, location.Longitude));
                }

                googleMap.AddPolyline(polylineOptions);
            }

            // Removes markers from an earlier run from the map before the list is rebuilt.
            foreach(var marker in Markers)
            {
                marker.Remove();
            }
            Markers.Clear();

            // Iterating as MapPinExtended requires every pin in ExtendedPins to be of that type.
            // The marker Id stored on each pin is the only link GetCustomPin uses later.
            foreach (MapPinExtended pin in extendedMap.ExtendedPins)
            {
                var markerOptions = CreateMarker(pin);
                var newMarker = googleMap.AddMarker(markerOptions);
                pin.MarkerId = newMarker.Id;
                Markers.Add(newMarker);
            }
        }

        private void MapMyLocationChange(object sender, GoogleMap.MyLocationChangeEventArgs e)
        {
            MoveLocationMarker(e.Location.Latitude, e.Location.Longitude);
        }

        /// <summary>
        /// Fed by MyLocationChange and also callable directly. It does nothing unless the map
        /// exists and IsShowingUser is true. Old and new positions are compared as invariant
        /// strings with five decimals. For example, 52.229676 and 52.229679 both become "52.22968",
        /// so an open info window is not refreshed for that move.
        /// </summary>
        public void MoveLocationMarker(double latitude, double longitude)
        {
            if (googleMap == null)
            {
                return;
            }

            if (this.extendedMap.IsShowingUser)
            {
                if (userLocationMarker == null)
                {
                    MarkerOptions markerOptions = new();
                    markerOptions.SetPosition(new LatLng(latitude, longitude));
                    markerOptions.SetTitle(GlobalResources.MyLocation);

                    userLocationMarker = googleMap.AddMarker(markerOptions);
                }

                string oldPosition = userLocationMarker.Position.Latitude.ToString("N5", CultureInfo.InvariantCulture) + "," + userLocationMarker.Position.Longitude.ToString("N5", CultureInfo.InvariantCulture);
                string newPosition = latitude.ToString("N5", CultureInfo.InvariantCulture) + "," + longitude.ToString("N5", CultureInfo.InvariantCulture);

                userLocationMarker.Position = new LatLng(latitude, longitude);
                // The snippet always holds the latest rounded coordinates, which is what the info
                // window shows under the title.
                userLocationMarker.Snippet = newPosition;

                if (oldPosition != newPosition && userLocationMarker.IsInfoWindowShown)
                {
                    // Calling ShowInfoWindow again while it is open redraws it with the new
                    // snippet.
                    userLocationMarker.ShowInfoWindow();
                }
            }
        }

        /// <summary>
        /// Every marker starts with the default icon. Extended pins with a CustomIcon try the cache
        /// first, then a download, and fall back to the default icon if the download returns null.
        /// </summary>
        protected MarkerOptions CreateMarker(Pin pin)
        {
            MarkerOptions markerOptions = new();
            markerOptions.SetPosition(new LatLng(pin.Location.Latitude, pin.Location.Longitude));
            markerOptions.SetTitle(pin.Label);
            markerOptions.SetSnippet(pin.Address);

            if (markerDefault == null)
            {
                var bitmap = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(MainActivity.Instance!.Resources, Resource.Drawable.pin), MarkerSize, MarkerSize, false);
                markerDefault = BitmapDescriptorFactory.FromBitmap(bitmap);
            }

            markerOptions.SetIcon(markerDefault);

            if (pin is MapPinExtended mapPinExtended)
            {
                BitmapDescriptor markerIcon = null;

                if (!string.IsNullOrEmpty(mapPinExtended.CustomIcon))
                {
                    if (markerCache!.ContainsKey(mapPinExtended.CustomIcon!))
                    {
                        markerIcon = markerCache[mapPinExtended.CustomIcon!];
                    }
                    else
                    {
                        // The download URL asks ExternalApi for the picture cropped to the
                        // MapPinHeight dp value converted to pixels. The result is then scaled to
                        // MarkerSize square.
                        var bitmap = AndroidHelper.GetBitmapFromUrl(Path.GetFileName(mapPinExtended.CustomIcon), ExternalApi.PictureAbsolutePathCropHeight(mapPinExtended.CustomIcon, AndroidHelper.GetPixelsFromDp(SpecificUiConstants.MapPinHeight)));

                        if (bitmap != null)
                        {
                            markerIcon = BitmapDescriptorFactory.FromBitmap(Bitmap.CreateScaledBitmap(bitmap, MarkerSize, MarkerSize, false));
                            markerCache.Add(mapPinExtended.CustomIcon!, markerIcon);
                        }
                    }
                }

                if (markerIcon == null)
                {
                    markerIcon = markerDefault;
                }

                markerOptions.SetIcon(markerIcon);
            }

            return markerOptions;
        }

        /// <summary>
        /// Only pins with a non-zero LinkedPageId navigate. The push runs on the main thread and
        /// carries the user-action analytics category and the pin-tap event name.
        /// </summary>
        private void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            var customPin = GetCustomPin(e.Marker);
            if (customPin == null)
            {
                return;
            }

            if (customPin.LinkedPageId != 0)
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                    await NavigationHelper.FindAndPushMatchingPage(UiHelper.SafeNavigation(), new NavigationHelper.TrackedPage()
                    {
                        LinkedPageId = customPin.LinkedPageId,
                        AnalyticsCategory = AnalyticsEvent.Category.UserAction,
                        AnalyticsEventName = AnalyticsEvent.EventName.UserAction.PagePushedOnMapPinTap
                    })
                );
            }
        }

        /// <summary>
        /// Because GetInfoWindow returns null, Google Maps keeps its default window frame and puts
        /// this view inside it. Returning null here, for example for a marker with no pin, falls
        /// back to the default title and snippet contents.
        /// </summary>
        public View GetInfoContents(Marker marker)
        {
            if (Application.Context.GetSystemService(Context.LayoutInflaterService) is LayoutInflater inflater)
            {
                var customPin = GetCustomPin(marker);
                if (customPin == null)
                {
                    return null;
                }

                var view = inflater.Inflate(Resource.Layout.map_custompin, null);
                
                var tvTitle = view.FindViewById<TextView>(Resource.Id.map_pintitle);
                var tvSubtitle = view.FindViewById<TextView>(Resource.Id.map_pinsubtitle);
                var image = view.FindViewById<ImageView>(Resource.Id.map_image);
                var thumbnail = view.FindViewById<ImageView>(Resource.Id.map_thumbnail);
                var action = view.FindViewById<ImageView>(Resource.Id.map_accessor);

                // An empty title or snippet hides its text view instead of leaving an empty line.
                if (!string.IsNullOrEmpty(marker.Title))
                {
                    tvTitle!.Text = marker.Title;
                    tvTitle.SetTextColor(AndroidHelper.ConvertToAndroidColor(Colors.Black));
                }
                else
                {
                    tvTitle!.Visibility = ViewStates.Gone;
                }

                if (!string.IsNullOrEmpty(marker.Snippet))
                {
                    tvSubtitle!.Text = marker.Snippet;
                    tvSubtitle.SetTextColor(AndroidHelper.ConvertToAndroidColor(Colors.Black));
                }
                else
                {
                    tvSubtitle!.Visibility = ViewStates.Gone;
                }

                if (!string.IsNullOrEmpty(customPin.ContentImage))
                {
                    Bitmap bitmap;

                    if (contentImageCache!.ContainsKey(Path.GetFileName(customPin.ContentImage)))
                    {
                        bitmap = contentImageCache[Path.GetFileName(customPin.ContentImage)];
                    }
                    else
                    {
                        // The content image is requested cropped to 200 by 50 dp, converted to
                        // pixels.
                        bitmap = AndroidHelper.GetBitmapFromUrl(Path.GetFileName(customPin.ContentImage), ExternalApi.PictureAbsolutePathCropWidthHeight(customPin.ContentImage, AndroidHelper.GetPixelsFromDp(200f), AndroidHelper.GetPixelsFromDp(50f)));
                        contentImageCache.Add(Path.GetFileName(customPin.ContentImage), bitmap);
                    }

                    if (bitmap == null)
                    {
                        // Used when the image could not be loaded, including when a null result
                        // was cached earlier.
                        bitmap = BitmapFactory.DecodeFile("ic_launcher");
                    }

                    image!.SetImageBitmap(bitmap);
                }
                else
                {
                    image!.Visibility = ViewStates.Gone;
                }

                //https://xamarin.github.io/xamarin-android-support-docs/content/graph/map_marker_icon/Resources/layout/map_custominfowindow.xml

                if (!string.IsNullOrEmpty(customPin.ContentThumbnail))
                {
                    Bitmap bitmap;

                    if (contentThumbnailCache!.ContainsKey(Path.GetFileName(customPin.ContentThumbnail)))
                    {
                        bitmap = contentThumbnailCache[Path.GetFileName(customPin.ContentThumbnail)];
                    }
                    else
                    {
                        // The thumbnail is cropped only by width, using the
                        // MapPinContentThumbnailWidth dp value converted to pixels.
                        bitmap = AndroidHelper.GetBitmapFromUrl(Path.GetFileName(customPin.ContentThumbnail),
                            ExternalApi.PictureAbsolutePathCropWidth(customPin.ContentThumbnail, AndroidHelper.GetPixelsFromDp(SpecificUiConstants.MapPinContentThumbnailWidth)));
                        contentThumbnailCache.Add(Path.GetFileName(customPin.ContentThumbnail), bitmap);
                    }

                    if (bitmap == null)
                    {
                        bitmap = BitmapFactory.DecodeFile("ic_launcher");
                    }

                    thumbnail!.SetImageBitmap(bitmap);
                }
                else
                {
                    thumbnail!.Visibility = ViewStates.Gone;
                }

                // The accessor icon appears only for pins that OnInfoWindowClick will navigate
                // from.
                if (customPin.LinkedPageId == 0)
                {
                    action!.Visibility = ViewStates.Gone;
                }

                return view;
            }

            return null;
        }

        //https://stackoverflow.com/questions/33094386/display-titles-under-markers-on-google-maps-with-xamarin/33374764
        //https://stackoverflow.com/questions/33127228/limiting-info-window-to-single-size-xamarin
        //https://stackoverflow.com/questions/26272379/google-map-custom-info-window-image-with-click-able-url-in-android

        public View GetInfoWindow(Marker marker)
        {
            // Returning null keeps the default window frame, so GetInfoContents supplies only the
            // inner view.
            return null;
        }

        /// <summary>
        /// Finds the pin by comparing its MarkerId text with the marker Id, with a linear search. A
        /// null marker or no match gives null. The cast requires ExtendedPins to be a
        /// List&lt;MapPinExtended&gt; at runtime, or it throws InvalidCastException.
        /// </summary>
        private MapPinExtended GetCustomPin(Marker marker)
        {
            if (marker == null)
            {
                return null!;
            }

            return ((List<MapPinExtended>)extendedMap.ExtendedPins).FirstOrDefault(p => p.MarkerId?.ToString() == marker.Id);
        }
    }
}
