/*
 * Builds a map view from a page element. Child items become pins or overlay points, and the map
 * can optionally follow the device location. The constructor copies the element's settings and
 * starts a permission check when user location is requested. After a short platform-dependent
 * delay it builds pins and overlays on the main thread, centres the map on the pins and then
 * reveals the map. MapElementBuilder wraps the map in a grid with a tracking toggle and map type
 * buttons when the element asks for them. Location events store the latest coordinates in fields,
 * and a timer reads them to recentre the map. Clean and ParentDisposed stop that tracking.
 */
using System;
using System.Collections.Generic;
using Plugin.Vibrate.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Helper;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Resources;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using View = Xamarin.Forms.View;
using MapType = Xamarin.Forms.Maps.MapType;
using MobileApp.Logic.Platform.Hook;

namespace MobileApp.Ui.ViewElement
{
    /// <summary>
    /// Implements IElementCleanable so the owning view can release the location hook and timer
    /// through ParentDisposed or Clean.
    /// </summary>
    public class MapElement : MapExtended, IElementCleanable
    {
        private readonly IViewElementParent parent;
        private readonly DataContentPageElement dataContent;
        /// <summary>
        /// Records each linked page element already expanded by BuildPinsAndOverlay. A cycle of
        /// internal links therefore stops, and a linked page adds its pins only once per map
        /// instance. The set is never cleared.
        /// </summary>
        private readonly HashSet<DataContentPageElement> visitedLinkedElements = new HashSet<DataContentPageElement>();
        private IDeviceLocationHook deviceLocationHook;
        /// <summary>
        /// Stays -1 until StartUpdatingLocation returns a handle; StopTrackingLocation passes the
        /// same handle back to the hook.
        /// </summary>
        private int deviceLocationInstance = -1;
        /// <summary>
        /// Also serves as the tracking state: CheckPermissionAndStartLocalizationIfNeeded treats a
        /// null timer or one with cancellation requested as not tracking.
        /// </summary>
        private CancellableTimer localizationTimerHook;
        /// <summary>
        /// Set by the first location event and never reset, so the timer starts recentring only
        /// after a position has arrived.
        /// </summary>
        private bool locationUpdated;
        /// <summary>
        /// Latest device coordinates, written by DeviceLocationHook_LocationUpdated and read by the
        /// tracking timer's callback.
        /// </summary>
        double myLatitude;
        double myLongitude;

        // Paramater page is only needed for menu maps
        public MapElement(IViewElementParent parent, DataContentPageElement element, ContentPageExtended page = null)
        {
            // Every later setting is read from element, so a null element is rejected before any
            // state is set.
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            dataContent = element;
            Page = page;
            if (Page != null)
            {
                Page.SupportLandscape = element.SupportLandscape;
            }

            this.parent = parent;
            // Supplies the default map height and the optional route colour used below.
            var designPage = element.DesignStylePageSafe();
            // Adroid: position and marker text not supported; containing text has to be set only when available so skip it here
            // UWP/IOS: Not supported at all (apr. 2019); containing text may cause system errors so must be set to null yet
            ContentType = MobileApp.Common.Enums.MapContentType.Normal;
            // For example, a radius of 0 or -5 becomes 200, while 350 stays 350.
            CircleRadius = element.CircleOverlayRadius > 0 ? element.CircleOverlayRadius : 200; // minimum radius = 200 (m)
            // Make it full width
            // NOTE for all platforms: Map is not updated exactly until dimensions are given. So set whole width or we get problems.
            WidthRequest = UiHelper.DeviceWidth;
            // Make it as big as possible
            // NOTE for all platforms: since 1.5: Map expands only if FillAndExpand is set!
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            // As default value: have it square
            HeightRequest = designPage.Map.DisplayHeightPlatform;
            switch (element.MapType)
            {
                case MobileApp.Common.Enums.MapType.Satellite:
                    MapType = MapType.Satellite;
                    break;
                case MobileApp.Common.Enums.MapType.Hybrid:
                    MapType = MapType.Hybrid;
                    break;
                case MobileApp.Common.Enums.MapType.Street:
                default:
                    MapType = MapType.Street;
                    break;
            }
            HasZoomEnabled = element.MapZoomEnabled;
            // Only levels 1 to 18 are taken from the element; 0 or 19 keeps the map's current
            // ZoomLevel. This value also drives the span computed after pin building.
            ZoomLevel = element.MapZoomLevel > 0 && element.MapZoomLevel < 19 ? element.MapZoomLevel : ZoomLevel;
            // Replaces the Normal value set above. BuildPinsAndOverlay later reads ContentType to
            // decide whether Route or Region points apply.
            ContentType = element.MapOverlayType; // means: overlays respect the global map setting and appearance

            if (!String.IsNullOrEmpty(designPage.Map.RouteColor))
            {
                PathColor = DesignStyleHelper.ConvertFromHex(designPage.Map.RouteColor);
            }

            // Either flag triggers the permission check; periodic recentring starts only if
            // GpsPositionTracking is also set.
            if (element.MapShowUserLocation || element.MapShowUserLocationForce)
            {
                // The check is not awaited, so construction finishes before permission is
                // resolved.
                Device.BeginInvokeOnMainThread(async () => await CheckPermissionAndStartLocalizationIfNeeded());
            }

            // Setting the map invisible fixed map rendering issues on iOS and Android until map plugin is changed...
            IsVisible = Device.RuntimePlatform != Device.iOS;
            // The wait is 300 ms on Android and 50 ms elsewhere. ContinueWith does not run on the
            // UI thread, so the work is posted back with BeginInvokeOnMainThread.
            Task.Delay(Device.RuntimePlatform == Device.Android ? 300 : 50).ContinueWith(task =>
            {
                // This should fix some platform specific issues on map element display...
                // Do not move!
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Route points are looked up by this element's Id. A missing key or a null
                        // entry passes null, and BuildPinsAndOverlay then adds no route points.
                        await BuildPinsAndOverlay(element, element.Childs,
                            LogicState.CurrentDataContent.RouteMapElements.ContainsKey(element.Id)
                                ? LogicState.CurrentDataContent.RouteMapElements[element.Id]?.Points
                                : null);
                        // Default region based in pins
                        if (Pins.Count > 0)
                        {
                            // The centre is the coordinate sum divided by the number of pins whose
                            // latitude and longitude are both non-zero. Example: pins at (10, 20)
                            // and (12, 24) give sums 22 and 44, count 2, centre (11, 22).
                            var latitude = Pins.Select(x => x.Position.Latitude).Sum();
                            var longitude = Pins.Select(x => x.Position.Longitude).Sum();
                            var count = Pins.Where(x => x.Position.Latitude != 0 && x.Position.Longitude != 0)
                                .Count();

                            Position center = new Position((latitude / count), (longitude / count));
                            // gor this see: https://wiki.openstreetmap.org/wiki/Zoom_levels and multiply by 111.111 km
                            // see also: https://stackoverflow.com/questions/38258364/xamarin-forms-mkmapview-region
                            var degrees = ((360.0 / (Math.Pow(2.0, ZoomLevel))));
                            // The span halves with each zoom step. At ZoomLevel 10, 360 / 2^10 is
                            // about 0.35 degrees, used for both latitude and longitude.
                            MoveToRegion(new MapSpan(center, degrees, degrees));
                        }
                    }
                    finally
                    {
                        // The finally block runs even if pin building throws, so the map is still
                        // marked ready and made visible.
                        MapElementsReady = true;

                        if (Device.RuntimePlatform == Device.Android)
                        {
                            // Android waits a further 200 ms between marking the elements ready
                            // and showing the map.
                            await Task.Delay(200);
                        }

                        ShowMap = true;
                        // Undoes the iOS-only hiding applied before the delay.
                        IsVisible = true;
                    }
                });
            });
        }

        // Simple map element for display items
        // For menus openMenu(pageExtended) has to be provided if none of options is_popup or allow_local_save
        public static View MapElementBuilder(IViewElementParent parent, DataContentPageElement element,
            ContentPageExtended page = null)
        {
            // The constructor already starts pin building and permission checks, whichever layout
            // is returned. mapTypeHeight adds bottom space only when the type switch is shown; the
            // platform value comes from UiHelper.DeviceOnPlatform(15, 0, 0), and without the
            // switch it is 0.
            var map = new MapElement(parent, element, page);
            var mapTypeHeight = element.MapShowTypeSwitch ? UiHelper.DeviceOnPlatform(15, 0, 0) : 0;
            // Multimedia element map contains elements
            if (element != null && (element.MapShowTypeSwitch || element.GpsPositionTracking))
            { 
                // Make map selection buttons, if applicable
                Grid mapGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition {Height = new GridLength(35, GridUnitType.Absolute) },
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition {Height = new GridLength(35 + mapTypeHeight, GridUnitType.Absolute) }
                    }
                };
                // Add map
                mapGrid.Children.Add(map, 0, 1, 0, element.MapShowTypeSwitch ? 2 : 3);

                // Add gps tracking
                if (element.GpsPositionTracking)
                {
                    // Add position button
                    var selectedColor = DesignStyleHelper
                        .ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button
                            .BackgroundColor)
                        .AddLuminosity(-0.2);
                    // selectedColor is this colour darkened by 0.2 luminosity. The tap handler
                    // compares the image's current background against selectedColor to decide
                    // which colour to set next.
                    var unSelectedColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent
                        .DesignStyleSafe().PageDefault.Button.BackgroundColor);

                    var locPosImg = new Image
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        Aspect = Aspect.AspectFit,
                        Margin = 2,
                        WidthRequest = 35,
                        HeightRequest = 35,
                        Source = ImageSource.FromFile(PlatformHelper.PictureName("positiontracking", "positiontracking", "positiontracking")),
                        BackgroundColor = unSelectedColor
                    };
                    // Taps on the image act as the tracking button.
                    var locPosTap = new TapGestureRecognizer();
                    locPosTap.Tapped += async (sender, args) =>
                    {
                        var image = (Image) sender;
                        // The colour only mirrors taps. Whether tracking starts or stops is
                        // decided separately inside CheckPermissionAndStartLocalizationIfNeeded
                        // from the timer state.
                        if (image.BackgroundColor == selectedColor)
                        {
                            image.BackgroundColor = unSelectedColor;
                        }
                        else
                        {
                            image.BackgroundColor = selectedColor;
                        }
                        // Each tap toggles tracking through the same method the constructor uses,
                        // including the permission check.
                        await map.CheckPermissionAndStartLocalizationIfNeeded();
                    };
                    // Without the recognizer the image would not respond to taps.
                    locPosImg.GestureRecognizers.Add(locPosTap);
                    // Add to grid
                    mapGrid.Children.Add(locPosImg, 0, 1, 0, 1);
                }
                // Add map type selection, if applicable
                if (element.MapShowTypeSwitch)
                {
                    // All three buttons share the current data content's default page style.
                    var btnSat = new ButtonViewDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Button =
                        {
                            Text = GlobalResources.MapTypeSatellite,
                            FontSize = 12
                        },
                        Margin = 0
                    };
                    var btnStd = new ButtonViewDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Button =
                        {
                            Text = GlobalResources.MapTypeStreet,
                            FontSize = 12
                        },
                        Margin = 0
                    };
                    var btnHyb = new ButtonViewDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Button =
                        {
                            Text = GlobalResources.MapTypeHybrid,
                            FontSize = 12
                        },
                        Margin = 0
                    };
                    // These handlers change only the map's MapType; the element's stored MapType
                    // is left as it is.
                    btnSat.Button.Clicked += (s, e) => { map.MapType = MapType.Satellite; };
                    btnStd.Button.Clicked += (s, e) => { map.MapType = MapType.Street; };
                    btnHyb.Button.Clicked += (s, e) => { map.MapType = MapType.Hybrid; };
                    // The bottom padding grows by mapTypeHeight so the buttons clear the extra
                    // platform space in the last row.
                    var mapTypeLayout = new StackLayoutDefault
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 2,
                        Padding = new Thickness(2, 0, 2, 2 + mapTypeHeight)
                    };
                    mapTypeLayout.Children.Add(btnSat);
                    mapTypeLayout.Children.Add(btnStd);
                    mapTypeLayout.Children.Add(btnHyb);
                    map.HeightRequest = map.HeightRequest - mapTypeLayout.Height;
                    // The buttons go into the third row, which the map leaves free when the type
                    // switch is shown.
                    mapGrid.Children.Add(mapTypeLayout, 0, 1, 2, 3);
                }

                // The grid is returned only when tracking or the type switch is requested;
                // otherwise the bare map is returned.
                return mapGrid;
            }

            return map;
        }

        public async Task CheckPermissionAndStartLocalizationIfNeeded()
        {
            // If location permission is not granted, nothing changes: no user dot and no tracking
            // toggle.
            if (await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission> { new Permissions.LocationWhenInUse() }))
            {
                // Shows the user's position whenever permission is granted, even when
                // GpsPositionTracking is off.
                IsShowingUser = true;
                if (dataContent.GpsPositionTracking)
                {
                    // Acts as a toggle: with no timer or a cancelled one, tracking starts;
                    // otherwise it stops.
                    if (localizationTimerHook == null || localizationTimerHook.IsCancellationRequested)
                    {
                        // Starting also runs StopTrackingLocation first, so a stale hook
                        // subscription is removed before a new one is made.
                        StartTrackingLocation();
                    }
                    else
                    {
                        // Stopping releases the hook and stops the timer, but keeps the timer
                        // object.
                        StopTrackingLocation();
                    }
                }
            }
        }

        private void StartTrackingLocation()
        {
            // Prevent starting twice
            StopTrackingLocation();

            // The platform hook is resolved from DependencyService on every start.
            deviceLocationHook = DependencyService.Get<IDeviceLocationHook>();
            deviceLocationHook.PrepareLocation();
            deviceLocationHook.LocationUpdated += DeviceLocationHook_LocationUpdated;
            // The returned handle identifies this subscription when stopping.
            deviceLocationInstance = deviceLocationHook.StartUpdatingLocation();
            // automatically adjust map view; need separated status, therefore we need a timer for it
            localizationTimerHook = new CancellableTimer(() =>
            {
                // The timer is created with 3000 and 3000. Each tick after the first location
                // arrived moves to the latest position and keeps the visible radius, so the user's
                // zoom is preserved.
                if (locationUpdated)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // VisibleRegion can be null before the map has a region, and recentring is
                        // skipped in that case.
                        if (VisibleRegion != null)
                        {
                            MoveToRegion(MapSpan.FromCenterAndRadius(new Position(myLatitude, myLongitude),
                                VisibleRegion.Radius));
                        }
                    });
                }
            }, 3000, 3000);
        }

        private void StopTrackingLocation()
        {
            if (deviceLocationHook != null)
            {
                // Unsubscribing first means no further events update the coordinates. Setting the
                // hook to null makes a second call skip this block.
                deviceLocationHook.LocationUpdated -= DeviceLocationHook_LocationUpdated;
                deviceLocationHook.StopUpdatingLocation(deviceLocationInstance);
                deviceLocationHook = null;
            }

            if (localizationTimerHook != null)
            {
                // The field is not cleared, so the toggle relies on the timer's
                // IsCancellationRequested afterwards.
                localizationTimerHook.StopTimer();
            }
        }

        private void DeviceLocationHook_LocationUpdated(object sender, LocationEventArgs e)
        {
            locationUpdated = true;
            myLatitude = e.Latitude;
            myLongitude = e.Longitude;
        }

        public override void Clean()
        {
            // Base cleanup runs first, then the location hook and timer are released.
            base.Clean();
            StopTrackingLocation();
        }

        /// <summary>
        /// Callers, including the delayed constructor block and the recursive call for linked
        /// pages, await this, so pins from address lookups and linked pages are added before the
        /// initial region is computed. Exceptions reach the caller's finally.
        /// </summary>
        private async Task BuildPinsAndOverlay(DataContentPageElement parent, DataContentPageElement[] childs, List<MapRoutePoint> points = null)
        {
            // Returns early only when there are neither children nor route points; route points
            // alone still reach the final AddRange.
            if (childs == null || !childs.Any())
            {
                if (points == null || !points.Any()) // This is for overlay types
                {
                    return;
                }
            }

            // Only Route and Region content types let supplied route points replace child overlay
            // points.
            var hasOverlayPoints = ContentType == MapContentType.Route || ContentType == MapContentType.Region;
            foreach (var item in childs ?? Enumerable.Empty<DataContentPageElement>())
            {
                // An internal link with a non-zero LinkedPageId contributes the linked page's
                // children instead of a pin of its own.
                if (item.Type == (int) ElementType.InternalLink && item.LinkedPageId != 0) // Add data content of linked page id or module
                {
                    var linkPage =
                        DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent,
                            item.LinkedPageId);
                    // HashSet.Add returns false for an element already expanded, which stops
                    // repeated and cyclic expansion.
                    if (linkPage != null && linkPage.Element != null && visitedLinkedElements.Add(linkPage.Element))
                    {
                        // Each linked page is expanded recursively only once. The
                        // recursive call passes no route points.
                        await BuildPinsAndOverlay(linkPage.Element, linkPage.Element.Childs);
                    }
                }
                else
                {
                    var isGeoLocItem = false;
                    var isParentItem = false;
                    var addMarker = false;
                    // primarily, item will be the marker
                    var itemMarker = await GetMarkerPosition(item);
                    // The parent's position is used when the item has no position of its own. It
                    // is also used for overlay-point items when route points are supplied, so that
                    // case can then be skipped.
                    if (itemMarker == null || (hasOverlayPoints && item.ElementSubType == ElementSubType.MapOverlayPoint && points != null && points.Any()))
                    {
                        // if nothing: add overlay marker for whole region... better than nothing.
                        itemMarker = await GetMarkerPosition(parent);
                        if (itemMarker == null) // well, nothing...
                        {
                            // With no position from the item or the parent, the item is skipped.
                            continue;
                        }
                        if (hasOverlayPoints && item.ElementSubType == ElementSubType.MapOverlayPoint && points != null && points.Any())
                        {
                            // Child overlay points are dropped when route points are present,
                            // because the route points are added at the end instead.
                            continue;
                        }
                        // Marks that the pin would sit at the parent's position, so the duplicate
                        // check below applies.
                        isParentItem = true;
                    }

                    // Subtypes not listed here add neither a marker nor an overlay point.
                    switch (item.ElementSubType)
                    {
                        case ElementSubType.None:
                            // add map marker for simple geolocation entries
                            addMarker = true;
                            isGeoLocItem = true;
                            break;
                        case ElementSubType.MapMarker:
                            // add marker for marker type items
                            addMarker = true;
                            break;
                        case ElementSubType.MapOverlayPoint:
                            // add overlay point for overlay point type items
                            OverlayPoints.Add((Position) itemMarker);
                            break;
                    }

                    if (isParentItem)
                    {
                        // Do not add parent aswell if this is the same position
                        if (Pins.Where(p => p.Position.Latitude == parent.Latitude && p.Position.Longitude == parent.Longitude).Any())
                        {
                            addMarker = false;
                        }
                    }

                    // add marker of same or parent item if we have positioning data somewhere
                    if (addMarker)
                    {
                        // The item's title wins over the parent's. If both are empty, no pin is
                        // added.
                        var markerText = parent.Title;
                        if (!String.IsNullOrEmpty(item.Title))
                        {
                            markerText = item.Title;
                        }

                        if (!String.IsNullOrEmpty(markerText))
                        {
                            // Plain geolocation items take the parent's icon and link to their own
                            // Id. Marker items use their own icon and their LinkedPageId.
                            Pins.Add(new MapPinExtended
                            {
                                MarkerId = "telmerix",
                                Label = markerText,
                                Address = item.Subtitle,
                                Position = (Position) itemMarker,
                                Type = PinType.Place,
                                CustomIcon = isGeoLocItem ? parent.PinIcon : item.PinIcon,
                                ContentImage = item.PinContentImage,
                                ContentThumbnail =  item.PinContentThumbnail,
                                // Important: to link submenu pin to right element id, otherwise submenu will always open at interesting point location
                                LinkedPageId = isGeoLocItem ? item.Id : item.LinkedPageId
                            });
                        }
                    }
                }
            }
            // Add Points from routes only if exist in div
            if (points != null && points.Any())
            {
                // Route points are appended after any overlay points from children, in their given
                // order.
                OverlayPoints.AddRange(points.Select(p => new Xamarin.Forms.Maps.Position(p.Latitude, p.Longitude)));
            }
        }

        private static async Task<Position?> GetMarkerPosition(DataContentPageElement marker)
        {
            // With no coordinates and no address there is nothing to place, so the result is null.
            if (marker.Latitude == 0 && marker.Longitude == 0 && String.IsNullOrEmpty(marker.Address))
            {
                return null;
            }

            Position? markerPosition = null;
            // Stored coordinates are used only when both are non-zero; otherwise the address is
            // geocoded.
            if (marker.Latitude != 0 && marker.Longitude != 0)
            {
                markerPosition = new Position((double) marker.Latitude, (double) marker.Longitude);
            }
            else
            {
                try
                {
                    var locator = new Geocoder();
                    var positions = await locator.GetPositionsForAddressAsync(marker.Address);
                    // Takes the first geocoder result for the address.
                    markerPosition = positions.FirstOrDefault();
                }
                catch (Exception)
                {
                    // Any geocoding exception gives null, so the caller falls back to the parent's
                    // position or skips the item.
                    markerPosition = null;
                }
            }

            return markerPosition;
        }

        public void ParentDisposed()
        {
            // Disposal of the parent runs the same cleanup as Clean, which stops location updates
            // and the tracking timer.
            Clean();
        }
    }

}
