/*
 * Shows a page element as a map. The constructor copies the element's map settings (type, zoom,
 * overlay kind, route colour and circle radius). After a short delay it builds pins and overlay
 * points on the main thread from the element's children, linked pages and any stored route,
 * centres the camera on the pins and reveals the map. MapElementBuilder can wrap the map in a grid
 * that holds a position-tracking toggle and map type buttons. Tracking runs through the shared
 * LocationDetector: ActivatePositionTracking subscribes LocationChanged and starts or stops
 * localisation according to PositionTrackingActive, and Clean, reached from both teardown hooks,
 * unsubscribes and stops it.
 */
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Maps;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Helper;
using MobileApp.Logic;
using MobileApp.Logic.Containers;
using MobileApp.PlatformControls;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Extendeds;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Elements
{
    public class MapElement : ExtendedMap, IElementCleanable, IElementParentPageEvent
    {
        /// <summary>
        /// When true, location updates move the camera and the location marker. A tap on the
        /// tracking image toggles it, and it is set from the start when the element forces user
        /// location.
        /// </summary>
        private bool PositionTrackingActive { get; set; }

        private DataContentPageElement dataContent;
        private Image gpsPositionTracking;

        public LocationDetector LocationDetector { get { return locationDetector; } }
        /// <summary>
        /// Created with the element and used by ActivatePositionTracking, LocationChanged and
        /// Clean. It is exposed so callers reach the same detector instance.
        /// </summary>
        private LocationDetector locationDetector = new LocationDetector();

        private Grid mapContainer;
        private Grid mapTypeControls;
        /// <summary>
        /// A value of -1 means not yet recorded; HideShowTypeSwitch stores the first positive
        /// measured height of the type-switch grid here.
        /// </summary>
        private double mapTypeControlsHeight = -1;

        /// <summary>
        /// Linked page elements already expanded by BuildPinsAndOverlay. HashSet.Add returns false
        /// on a repeat, so each linked element is expanded at most once per map and pages that link
        /// to each other cannot recurse without end.
        /// </summary>
        private readonly HashSet<DataContentPageElement> visitedLinkedElements = new HashSet<DataContentPageElement>();

        public MapElement(IViewElementParent parent, DataContentPageElement element, ContentPageExtended page = null)
        {
            ArgumentNullException.ThrowIfNull(element, nameof(element));

            dataContent = element;
            SupportLandscape = element.SupportLandscape;

            // Get design style
            var designStyle = element.DesignStylePageSafe();

            // Defaults
            ContentType = MapContentType.Normal;
            // A non-positive overlay radius falls back to 200, so 0 gives 200 while 350 stays 350.
            CircleRadius = (element.CircleOverlayRadius > 0) ? element.CircleOverlayRadius : 200;

            // Element style (default)
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            // When the parent has other children, the map gets a fixed size (device width and the
            // design-style height); as the only child it simply fills its parent.
            if (!UiHelper.ParentHasOnlyOneChild(parent))
            {
                WidthRequest = UiHelper.DeviceWidth;
                HeightRequest = designStyle.Map.DisplayHeightPlatform;
            }

            // Type settings
            switch (element.MapType)
            {
                case MobileApp.Common.Enums.MapType.Satellite:
                    MapType = Microsoft.Maui.Maps.MapType.Satellite;
                    break;
                case MobileApp.Common.Enums.MapType.Hybrid:
                    MapType = Microsoft.Maui.Maps.MapType.Hybrid;
                    break;
                // Any other app map type, including Street, becomes the MAUI street map.
                default:
                    MapType = Microsoft.Maui.Maps.MapType.Street;
                    break;
            }

            IsZoomEnabled = element.MapZoomEnabled;
            // Only zoom values from 1 to 18 are taken; 0, negative values and 19 or more keep the
            // map's current ZoomLevel.
            ZoomLevel = ((element.MapZoomLevel > 0) && (element.MapZoomLevel < 19))
                    ? element.MapZoomLevel
                    : ZoomLevel; //= Default zoom
            // Overwrites the Normal default set above. Route or Region makes BuildPinsAndOverlay
            // treat overlay-point children as replaced by stored route points.
            ContentType = element.MapOverlayType;

            // Route
            if (!string.IsNullOrEmpty(designStyle.Map.RouteColor))
            {
                // Applied only when the design style gives a colour; otherwise PathColor keeps its
                // default.
                PathColor = designStyle.Map.RouteColor.ConvertFromHex();
            }

            // Hide until map is ready to possible move to location
            this.IsVisible = !LogicHelper.IsCurrentPlatformiOS;

            // build PINs
            Task.Delay(LogicHelper.IsCurrentPlatformAndroid ? 300 : 50).ContinueWith((task) =>
            {
                // The work waits 300 ms on Android and 50 ms elsewhere, then runs on the main
                // thread because it changes pins, camera and visibility.
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    // Route points come from LogicState.CurrentDataContent.RouteMapElements, keyed
                    // by the element Id, and null is passed when there is no entry. The finally
                    // block reveals the map and starts tracking even if building pins or centring
                    // throws.
                    try
                    {
                        //  Set pins
                        BuildPinsAndOverlay(element, element.Childs, (LogicState.CurrentDataContent.RouteMapElements.ContainsKey(element.Id))
                            ? LogicState.CurrentDataContent.RouteMapElements[element.Id]?.Points
                            : null);

                        // Centring happens only when ExtendedPins is non-empty at this point;
                        // overlay points alone leave the camera where it is.
                        if (ExtendedPins.Count > 0)
                        {
                            // PIN center
                            var pinsWithValidCoordinates = ExtendedPins.Where(x => ((x.Location.Latitude != 0) && (x.Location.Longitude != 0)));
                            // Pins with a zero latitude or longitude are left out. The centre
                            // takes CommonHelper.GetMedian of the remaining latitudes and
                            // longitudes separately, and each result is passed through the
                            // coordinate validators.
                            var latitude = CommonHelper.GetMedian(pinsWithValidCoordinates.Select(x => x.Location.Latitude).ToArray());
                            var longitude = CommonHelper.GetMedian(pinsWithValidCoordinates.Select(x => x.Location.Longitude).ToArray());
                            var location = new Microsoft.Maui.Devices.Sensors.Location(
                                latitude: CommonHelper.ValidLatitude(latitude),
                                longitude: CommonHelper.ValidLongitude(longitude));

                            //Zoom Level 0 = Entire Globe  20 = Building
                            var zoomValue = (360.0 / Math.Pow(2, ZoomLevel));
                            // The span in degrees is 360 / 2^ZoomLevel, so zoom 10 gives about
                            // 0.35 degrees and zoom 0 gives the full 360. A centre whose latitude
                            // plus longitude lies within 0.1 of zero, such as 0,0, does not move
                            // the camera.
                            if ((Math.Abs(location.Latitude + location.Longitude) > 0.1))
                            {
                                MoveToRegion(new MapSpan(location, zoomValue, zoomValue));
                            }
                        }
                    }
                    finally
                    {
                        //Reveal map
                        MapElementsReady();
                        // On Android there is a further 200 ms wait between MapElementsReady and
                        // ShowMap.
                        if (LogicHelper.IsCurrentPlatformAndroid)
                        {
                            await Task.Delay(200);
                        }

                        ShowMap();
                        this.IsVisible = true;

                        // User location is shown only when the content enables GPS tracking and
                        // the element asks for user location. The Force variant also starts with
                        // the camera following the user.
                        if (dataContent.GpsPositionTracking)
                        {
                            if (element.MapShowUserLocation || element.MapShowUserLocationForce)
                            {
                                IsShowingUser = true;
                                if (element.MapShowUserLocationForce)
                                {
                                    PositionTrackingActive = true;
                                }
                                // Sets the tracking image's colour and icon and, when following,
                                // starts localisation. It needs the tracking image that
                                // MapElementBuilder creates.
                                ActivatePositionTracking();
                            }
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Returns the bare map unless the element wants a type switch or a tracking toggle. In
        /// that case the map goes into a three-row grid, and that grid is returned instead, so
        /// callers must add whatever view comes back.
        /// </summary>
        public static View MapElementBuilder(IViewElementParent parent, DataContentPageElement element, ContentPageExtended page = null)
        {
            var el = new MapElement(parent, element, page);
            // Height of the bottom safe area. Below it becomes a fixed row under the type buttons
            // so they stay clear of the screen edge.
            var safeAreaHeight = UiConstants.SafeBottomArea(false);
            if (element != null)
            {
                if (element.MapShowTypeSwitch || element.GpsPositionTracking)
                {
                    // Grid with three rows, map spans the first two, last row holds the buttons
                    el.mapContainer = new Grid()
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        ColumnDefinitions = new ColumnDefinitionCollection()
                        {
                            new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                        },
                        RowDefinitions = new RowDefinitionCollection()
                        {
                            new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                            new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                            new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                        }
                    };
                    // The map occupies rows 0 and 1, so the tracking image placed later in row 0
                    // lies over the map's upper edge.
                    el.mapContainer.AddWithSpan(el, 0, 0, 2, 1);

                    // Position tracking
                    if (element.GpsPositionTracking)
                    {
                        el.gpsPositionTracking = new Image()
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Center,
                            Aspect = Aspect.AspectFit,
                            Margin = 2,
                            WidthRequest = 35,
                            HeightRequest = 35,
                        };
                        var pr = new TapGestureRecognizer();
                        // Each tap flips following and then reapplies the icon, the colour and
                        // location tracking.
                        pr.Tapped += (object sender, TappedEventArgs args) =>
                        {
                            el.PositionTrackingActive = !el.PositionTrackingActive;
                            el.ActivatePositionTracking();
                        };
                        el.gpsPositionTracking.GestureRecognizers.Add(pr);
                        el.mapContainer.Add(el.gpsPositionTracking, column: 0, row: 0);
                    }

                    // TypeSwitch grid
                    if (element.MapShowTypeSwitch)
                    {
                        // All three buttons use the current content's default page style rather
                        // than the element's design style.
                        var btnSatellite = new ButtonDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
                        {
                            HorizontalOptions = LayoutOptions.Fill,
                            Text = Translations.GlobalResources.MapTypeSatellite,
                            FontSize = 12,
                            Margin = new Thickness(2)
                        };
                        var btnStreet = new ButtonDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
                        {
                            HorizontalOptions = LayoutOptions.Fill,
                            Text = Translations.GlobalResources.MapTypeStreet,
                            FontSize = 12,
                            Margin = new Thickness(2)
                        };
                        var btnHybrid = new ButtonDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
                        {
                            HorizontalOptions = LayoutOptions.Fill,
                            Text = Translations.GlobalResources.MapTypeHybrid,
                            FontSize = 12,
                            Margin = new Thickness(2)
                        };

                        // The buttons change only this map view's MapType.
                        btnSatellite.Clicked += delegate { el.MapType = Microsoft.Maui.Maps.MapType.Satellite; };
                        btnStreet.Clicked += delegate { el.MapType = Microsoft.Maui.Maps.MapType.Street; };
                        btnHybrid.Clicked += delegate { el.MapType = Microsoft.Maui.Maps.MapType.Hybrid; };

                        // The second row has the absolute safe-area height and stays empty, which
                        // lifts the buttons above the bottom inset.
                        el.mapTypeControls = new Grid()
                        {
                            Padding = new Thickness(2),
                            ColumnDefinitions = new ColumnDefinitionCollection()
                            {
                                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                            },
                            RowDefinitions = new RowDefinitionCollection()
                            {
                                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                                new RowDefinition() { Height = new GridLength((double)safeAreaHeight, GridUnitType.Absolute) },
                            }
                        };
                        el.mapTypeControls.Add(btnSatellite, column: 0, row: 0);
                        el.mapTypeControls.Add(btnStreet, column: 1, row: 0);
                        el.mapTypeControls.Add(btnHybrid, column: 2, row: 0);

                        // Set Height
                        if (el.HeightRequest > el.mapTypeControls.Height
                            && el.HeightRequest > 0 && el.mapTypeControls.Height > 0)
                        {
                            // Reached only when both heights are positive and the map request is
                            // taller, so 400 and 50 give 350. Otherwise HeightRequest stays as the
                            // constructor set it.
                            el.HeightRequest = el.HeightRequest - el.mapTypeControls.Height;
                        }

                        el.mapContainer.Add(el.mapTypeControls, column: 0, row: 2);
                    }
                    return el.mapContainer;
                }
            }

            return el;
        }

        public void ActivatePositionTracking()
        {
            // bgNormal is the page button colour darkened by 0.2 luminosity and marks the active
            // state; bgCurrent is the plain colour and marks the inactive state. When the button
            // colour's luminosity is below 0.6, light gray and dark gray replace both.
            var bgNormal = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button.BackgroundColor).AddLuminosity(-0.2f);
            var bgCurrent = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button.BackgroundColor);
            var lum = bgCurrent.GetLuminosity();

            if (lum < 0.6f)
            {
                bgNormal = Colors.LightGray;
                bgCurrent = Colors.DarkGray;
            }

            if (PositionTrackingActive)
            {
                gpsPositionTracking.BackgroundColor = bgNormal;
                gpsPositionTracking.Source = ImageSource.FromFile(PlatformHelper.PictureName("positiontracking", null));
            }
            else
            {
                gpsPositionTracking.BackgroundColor = bgCurrent;
                gpsPositionTracking.Source = ImageSource.FromFile(PlatformHelper.PictureName("positiontracking_inactive", null));
            }

            // When following, the last known position is applied at once so the camera can jump
            // there before the next update arrives; LocationChanged ignores it while VisibleRegion
            // is null.
            if (PositionTrackingActive)
            {
                // Direct move to position
                var lastPositionResult = LocationDetector?.CurrentLocation();
                if (lastPositionResult != null)
                {
                    LocationChanged(null, new GeolocationLocationChangedEventArgs(lastPositionResult));
                }

                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    // Removing and then adding keeps exactly one subscription however often
                    // tracking is switched on, and subscribing before starting means early updates
                    // reach the handler.
                    LocationDetector.OnLocationChanged -= LocationChanged;
                    LocationDetector.OnLocationChanged += LocationChanged;

                    await LocationDetector?.CheckPermissionAndStartLocalizationIfNeeded();
                });
            }
            else
            {
                // Turning tracking off stops the detector but leaves LocationChanged subscribed;
                // the handler does nothing while PositionTrackingActive is false.
                LocationDetector?.StopTrackingLocation();
            }
        }

        /// <summary>
        /// Does nothing when no type-switch grid was built. The first call that sees a laid-out
        /// grid records its height in mapTypeControlsHeight before the visibility changes.
        /// </summary>
        public void HideShowTypeSwitch(bool show)
        {
            if (mapTypeControls is not null)
            {
                if (mapTypeControlsHeight < 0 && mapTypeControls.Height > 0)
                    mapTypeControlsHeight = mapTypeControls.Height;

                mapTypeControls.IsVisible = show;
            }
        }

        /// <summary>
        /// Re-centres on the reported position but keeps the current visible radius, so the user's
        /// zoom is preserved. It then moves the location marker to the raw, unvalidated
        /// coordinates.
        /// </summary>
        void LocationChanged(object sender, GeolocationLocationChangedEventArgs location)
        {
            // Only when user was active
            if (VisibleRegion != null && PositionTrackingActive)
            {
                MoveToRegion(MapSpan.FromCenterAndRadius(
                    new Microsoft.Maui.Devices.Sensors.Location(
                    latitude: CommonHelper.ValidLatitude(location.Location.Latitude),
                    longitude: CommonHelper.ValidLongitude(location.Location.Longitude)),
                    VisibleRegion.Radius)
                    );
                MoveLocationMarker(new GPSCoordinate(location.Location.Latitude, location.Location.Longitude));
            }
        }

        /// <summary>
        /// Detaches from and stops the location detector and hides the user's location;
        /// ParentDisposed and PageDestroyed both route here.
        /// </summary>
        public override void Clean()
        {
            base.Clean();

            if (locationDetector != null)
            {
                locationDetector.OnLocationChanged -= LocationChanged;
                locationDetector.StopTrackingLocation();
            }
            IsShowingUser = false;
        }

        /// <summary>
        /// Fills ExtendedPins and OverlayPoints from the parent's children plus optional route
        /// points. Link children with a LinkedPageId are resolved and expanded recursively without
        /// route points. Every other child yields a marker or an overlay point at its own position
        /// or, failing that, at its parent's. Route points are appended after all children in their
        /// stored order, each coordinate validated, which needs OverlayPoints to be a
        /// List&lt;Location&gt;.
        /// </summary>
        async void BuildPinsAndOverlay(DataContentPageElement parent, DataContentPageElement[] childs, List<MapRoutePoint> points = null)
        {
            if ((childs == null || childs.Length == 0) && (points == null || points.Count == 0))
            {
                return;
            }

            // Route and Region overlays use the stored route points in place of individual
            // overlay-point children.
            bool hasOverlayPoints = ((ContentType == MapContentType.Route)
                || (ContentType == MapContentType.Region));

            foreach (var childElem in childs ?? Array.Empty<DataContentPageElement>())
            {
                // A Link child whose LinkedPageId is 0 is handled like any ordinary child.
                if (childElem.Type != (int)ElementType.Link || childElem.LinkedPageId == 0)
                {
                    bool isGeoLocItem = false;
                    bool isParentItem = false;

                    bool addMarker = false;

                    // Get Location
                    var locationResult = await GetMarkerPosition(childElem);
                    // Falls back to the parent's position when the child has none, or when the
                    // child is an overlay point that route points replace.
                    if ((locationResult == null) //No marker(point) setting
                        || (hasOverlayPoints && childElem.ElementSubType == ElementSubType.MapOverlayPoint && (points != null && points.Any())))
                    {
                        // No geolocation -> use parent
                        locationResult = await GetMarkerPosition(parent);
                        if (locationResult == null)
                        {
                            continue; // Not geoloc at all
                        }
                        // Overlay points that route points replace are dropped here, after the
                        // parent's position has been found.
                        if (hasOverlayPoints)
                        {
                            if (childElem.ElementSubType == ElementSubType.MapOverlayPoint && (points != null && points.Any()))
                            {
                                continue; //Route points used
                            }
                        }
                        //Start geoloc marker //Parent
                        isParentItem = true;
                    }

                    // Overlays from item
                    switch (childElem.ElementSubType)
                    {
                        // Plain items become markers that use the parent's pin icon and open their
                        // own Id as the popup target. MapMarker items use their own icon and
                        // linked page. Any other subtype adds nothing.
                        case ElementSubType.None:
                            addMarker = true;
                            isGeoLocItem = true;
                            break;

                        case ElementSubType.MapMarker:
                            addMarker = true;
                            break;

                        // An overlay point gets here only when route points do not replace it, at
                        // its own position or at the parent's.
                        case ElementSubType.MapOverlayPoint: //One point
                            OverlayPoints.Add(locationResult);
                            break;


                    }

                    // Remove markers/pins with the same coordinates
                    // Example: Parent Text Element has already set pins, the map itself also wants to set the pins (Parent=Text element)
                    if (isParentItem)
                    {
                        // Compares the parent's raw Latitude and Longitude, so a pin already at
                        // exactly those coordinates suppresses a second marker placed at the
                        // parent position.
                        if (ExtendedPins.Where(p => ((p.Location.Latitude == parent.Latitude) && (p.Location.Longitude == parent.Longitude))).Any())
                        {
                            addMarker = false;
                        }
                    }

                    if (addMarker)
                    {
                        // Get title - childelem else parent
                        var title = parent.Title;
                        // The child's title wins; an empty one falls back to the parent's title.
                        if (!string.IsNullOrEmpty(childElem.Title))
                        {
                            title = childElem.Title;
                        }

                        if (!string.IsNullOrEmpty(title)) //Map will crash if no text is set
                        {
                            ExtendedPins.Add(
                                new MapPinExtended
                                {
                                    MarkerId = "telmerix",
                                    Label = title,
                                    Address = childElem.Subtitle,
                                    Location = locationResult,
                                    Type = Microsoft.Maui.Controls.Maps.PinType.Place,
                                    CustomIcon = (isGeoLocItem) ? parent.PinIcon : childElem.PinIcon,
                                    ContentImage = childElem.PinContentImage,
                                    ContentThumbnail = childElem.PinContentThumbnail,

                                    LinkedPageId = (isGeoLocItem) ? childElem.Id : childElem.LinkedPageId //Popup
                                });
                        }
                    }
                }
                else
                {
                    // Linked page element
                    var linkedDataContentObject = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, childElem.LinkedPageId);
                    // Linked elements that cannot be found, and ones already expanded, are
                    // skipped.
                    if (linkedDataContentObject != null && linkedDataContentObject.Element != null
                        && visitedLinkedElements.Add(linkedDataContentObject.Element))
                    {
                        // As an async void call this is not awaited, so the loop continues while
                        // the linked element's positions are still being resolved.
                        BuildPinsAndOverlay(linkedDataContentObject.Element, linkedDataContentObject.Element.Childs);
                    }
                }
            }

            // Points from route (setting none of routes)
            if (points != null && points.Count > 0 && OverlayPoints != null)
            {
                ((List<Location>)OverlayPoints).AddRange(points.Select(p => new Microsoft.Maui.Devices.Sensors.Location(
                        latitude: CommonHelper.ValidLatitude(p.Latitude),
                        longitude: CommonHelper.ValidLongitude(p.Longitude))));
            }
        }

        /// <summary>
        /// Returns null when both validated coordinates lie within 0.1 of zero and there is no
        /// address. When both lie beyond 0.1 in absolute value they are used directly. Otherwise
        /// the address is geocoded and the first result is taken, and any geocoding exception gives
        /// null. For example, 0,0 with an address set is geocoded.
        /// </summary>
        private static async Task<Location> GetMarkerPosition(DataContentPageElement marker)
        {
            var latitude = CommonHelper.ValidLatitude(marker.Latitude);
            var longitude = CommonHelper.ValidLongitude(marker.Longitude);

            if ((Math.Abs(latitude) < 0.1) && (Math.Abs(longitude) < 0.1)
                && string.IsNullOrEmpty(marker.Address))
            {
                //Empty
                return null;
            }

            Location location = null;
            if ((Math.Abs(latitude) > 0.1) && (Math.Abs(longitude) > 0.1))
            {
                location = new Microsoft.Maui.Devices.Sensors.Location(latitude, longitude);
            }
            else
            {
                try
                {
                    var locationResult = await Geocoding.Default.GetLocationsAsync(marker.Address);
                    location = locationResult?.FirstOrDefault();
                }
                catch (Exception)
                {
                    location = null;
                }
            }
            return location;
        }

        /// <summary>
        /// Both teardown hooks call Clean, while the page-activation and appearance hooks have
        /// nothing to do.
        /// </summary>
        public void ParentDisposed()
        {
            Clean();
        }

        public void PageActivatedAfterChildPop()
        {
            //NOP
        }

        public void PageDestroyed()
        {
            Clean();
        }

        public void AppearedHook()
        {
            //NOP
        }
    }
}
