using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using FFImageLoading.Views;
using Java.Lang;
using MobileApp.Android.Helpers;
using MobileApp.Android.Maps;
using MobileApps.Common;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using static MobileApps.Common.SharedMobileHelper;
using Console = System.Console;
using Environment = System.Environment;
using Exception = Java.Lang.Exception;
using Log = MobileApps.Common.Log;

namespace MobileApp.Android.Fragments
{
    public class MapFragment : Fragment, IPageFragment
    {
        private GoogleMap map;
        private LatLng latLngSource;
        private LatLng latLngDestination;
        private SupportMapFragment _mapFragment;
        private WebClient webClient;
        LocationManager locationManager;
        string provider;
        private const long MIN_TIME = 500;
        private const float MIN_DISTANCE = 1f;
        private string google_directions_key;
        internal  static string strTextSource = "Current location";
        internal static string strTextDestination = APPLICATION_TITLE;
        internal static string strNoInternet = "No online connection. Please review your internet connection";
        internal static string strPleaseWait = "Please wait...";
        internal static string strUnableToConnect = "Unable to connect server!,Please try after sometime";
        ProgressBar spinner;
        private NestedScrollView pageScrollView;
        private MobileApps.Common.Models.AppApiPage mapPage;
        private LayoutInflater inflater;

        public MapFragment()
        {
            // retain this fragment
            RetainInstance = true;
        }

        public MapFragment(MobileApps.Common.Models.AppApiPage mapPage)
        {
            // retain this fragment
            RetainInstance = true;
            this.mapPage = mapPage;

            Bundle args = new Bundle();
            args.PutString("mapPage", JsonConvert.SerializeObject(mapPage));
            Arguments = args;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            google_directions_key = Activity.Resources.GetString(Resource.String.API_GOOGLE_MAPS_KEY);
            setupGoogleMap();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.inflater = inflater;
            if (mapPage == null && Arguments != null && Arguments.ContainsKey("mapPage"))
                mapPage = JsonConvert.DeserializeObject<MobileApps.Common.Models.AppApiPage>(Arguments.GetString("mapPage"));
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.ActivityMap, null);
            spinner = view.FindViewById<ProgressBar>(Resource.Id.loadingIndicator);
            pageScrollView = view.FindViewById<NestedScrollView>(Resource.Id.pageScrollView);
            TextView name = view.FindViewById<TextView>(Resource.Id.receiptVendor);
            name.Text = APPLICATION_TITLE;
            TextView address = view.FindViewById<TextView>(Resource.Id.receiptVendorAddress);
            address.Text = mapPage.MapMetaData.VendorAddress;

            WebView webView = view.FindViewById<WebView>(Resource.Id.wvBody);
            webView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            webView.Settings.CacheMode = CacheModes.NoCache;
            webView.SetBackgroundColor(Color.Transparent);
            string htmlContent = mapPage.Body;
            if(string.IsNullOrEmpty(htmlContent))
            {
                webView.Visibility = ViewStates.Gone;
            }
            else
            {
                htmlContent = $"<html><style type=\"text/css\">html,body{{color:#888888;margin-top:12px;margin-bottom:5px;max-height:200px;overflow:auto;}}a:link,a:visited{{color:{CUSTOM_BACKGROUND_COLOR};}}ul{{list-style:none;padding:0;margin:0;}}li{{padding-left:42px;text-indent:-20px;margin-bottom:8px;}}li:before{{ content: \"•\";margin-right:10px;display:inline-block;width:10px;height:10px;background-color:{CUSTOM_BACKGROUND_COLOR};border-radius:50%;}}h1{{text-transform:uppercase;font-size:18px;font-weight:normal;text-align:center;color:{CUSTOM_BACKGROUND_COLOR_SECONDARY};}}a.button{{background-color:{CUSTOM_BACKGROUND_COLOR};color:#ffffff;text-decoration:none;border:outset 3px;font-weight:bold;padding:8px 16px;}}a.button:active{{border: inset 3px;}}</style><body>{htmlContent}</body></html>";
                webView.LoadDataWithBaseURL(null, htmlContent, "text/html", "utf-8", null);
            }

            return view;
        }

        private async Task<bool> setupGoogleMap()
        {
            if (!MapHelper.FnIsConnected(Context))
            {
                Toast.MakeText(Activity, strNoInternet, ToastLength.Short).Show();
                return false;
            }
            else
            {
                _mapFragment = FragmentManager.FindFragmentByTag("map") as SupportMapFragment;
                if (_mapFragment == null)
                {
                    GoogleMapOptions mapOptions = new GoogleMapOptions()
                        .InvokeMapType(GoogleMap.MapTypeNormal)
                        .InvokeZoomControlsEnabled(false)
                        .InvokeCompassEnabled(true);

                    FragmentTransaction fragTx = FragmentManager.BeginTransaction();
                    _mapFragment = SupportMapFragment.NewInstance(mapOptions);
                    fragTx.Add(Resource.Id.map, _mapFragment, "map");
                    fragTx.Commit();

                    var mapReadyCallback = new OnMapReadyHelper();
                    mapReadyCallback.MapReadyAction += async (obj) =>
                    {
                        map = obj;
                        map.InfoWindowClick += (sender, args) =>
                        {
                            if(args.Marker.Title == strTextDestination)
                            {
                                global::Android.Net.Uri gmmIntentUri = global::Android.Net.Uri.Parse("google.navigation:q=" + mapPage.MapMetaData.VendorAddressLat.Value + "," + mapPage.MapMetaData.VendorAddressLng.Value);
                                Intent intent = new Intent(Intent.ActionView, gmmIntentUri);
                                intent.SetPackage("com.google.android.apps.maps");
                                StartActivity(intent);
                            }
                        };
                        App.Current.CurrentLocation = await MobileAppHelper.GetCurrentGPSPosition(Activity);
                        if(await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location) == PermissionStatus.Granted)
                        {
                            map.MyLocationEnabled = true;
                        }
                        
                        // Move the camera instantly to location the default zoom.
                            latLngDestination = new LatLng(mapPage.MapMetaData.VendorAddressLat.Value, mapPage.MapMetaData.VendorAddressLng.Value);
                            map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latLngDestination, 14));
                        markOnMap(strTextDestination, "Tap for directions", latLngDestination, Resource.Drawable.pin);
                        Task.Run(async () =>
                        {
                            setRoute();
                        });
                    };
                    _mapFragment.GetMapAsync(mapReadyCallback);
                    return true;
                }
            }
            return false;
        }

        private async void processOnMap()
        {
            if (latLngSource != null && latLngDestination != null)
            {
                showRoute(latLngSource, latLngDestination);
            }
        }

        private async void showRoute(LatLng latLngSource, LatLng latLngDestination)
        {
            if (map != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    map.Clear();
                    markOnMap(strTextSource, null, latLngSource, default(int?));
                });
            }
            List<MobileApps.Common.Models.Maps.Coordinates> route = await MobileApps.Common.GoogleMapHelper.GetRoute(google_directions_key, new MobileApps.Common.Models.Maps.Coordinates(latLngSource.Latitude, latLngSource.Longitude), new MobileApps.Common.Models.Maps.Coordinates(latLngDestination.Latitude, latLngDestination.Longitude));
            Activity.RunOnUiThread(() =>
            {
                try
                {
                    if (route != null && route.Count > 0)
                    {
                        if (map != null)
                        {
                            map.Clear();
                            markOnMap(strTextSource, null, latLngSource, default(int?));
                            markOnMap(strTextDestination, "Tap for directions", latLngDestination, Resource.Drawable.pin);
                        }
                        setDirections(route);
                    }
                    else
                    {
                        if (map != null) markOnMap(strTextDestination, "Tap for directions", latLngDestination, Resource.Drawable.pin);
                        Toast.MakeText(Activity, strUnableToConnect, ToastLength.Short).Show();
                    }
                }
                catch
                {
                }
            });
        }

        private void setDirections(List<MobileApps.Common.Models.Maps.Coordinates> coordinates)
        {
            LatLng[] points = new LatLng[coordinates.Count];
            int j = 0;
            foreach (MobileApps.Common.Models.Maps.Coordinates cord in coordinates)
            {
                points[j++] = new LatLng(cord.lat, cord.lng);
            }
            PolylineOptions polygonOptions = new PolylineOptions();
            polygonOptions.InvokeColor((int)global::Android.Graphics.Color.Red);
            polygonOptions.Geodesic(true);
            polygonOptions.Add(points);
            map.AddPolyline(polygonOptions);
        }

        private async Task<bool> locationToLatLng(string sourceLocation, string destinationLocation)
        {
            try
            {
                Geocoder geo = new Geocoder(Context);
                IList<Address> sourceAddress = await geo.GetFromLocationNameAsync(sourceLocation, 1);
                sourceAddress.ToList().ForEach(addr =>
                {
                    latLngSource = new LatLng(addr.Latitude, addr.Longitude);
                });

                IList<Address> destAddress = await geo.GetFromLocationNameAsync(destinationLocation, 1);
                destAddress.ToList().ForEach(addr =>
                {
                    latLngDestination = new LatLng(addr.Latitude, addr.Longitude);
                });
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void markOnMap(string title, string snippet, LatLng pos, int? resourceId)
        {
            try
            {
                MarkerOptions markerOpts = new MarkerOptions();
                markerOpts.SetTitle(title);
                markerOpts.SetPosition(pos);
                markerOpts.SetSnippet(snippet);
                if (!string.IsNullOrEmpty(SharedMobileHelper.VENDOR_LOGO_IMAGE_URL))
                {
                    ImageViewAsync logoImage = new ImageViewAsync(Activity);
                    MobileApp.Android.Services.CacheHelper.LoadImageFromUrlOrCachedAsync(Activity, logoImage, SharedMobileHelper.VENDOR_LOGO_IMAGE_URL, true, imageResult =>
                    {
                        var iconDescriptor = getMarkerIconFromDrawable(imageResult.Drawable);
                        if(resourceId.HasValue) markerOpts.SetIcon(iconDescriptor);
                        
                        var marker = map.AddMarker(markerOpts);
                        if(title == strTextDestination) marker.ShowInfoWindow();
                    }, null);
                }
                else
                {
                    if (resourceId.HasValue) markerOpts.SetIcon(BitmapDescriptorFactory.FromResource(resourceId.Value));
                    var marker = map.AddMarker(markerOpts);
                    if (title == strTextDestination) marker.ShowInfoWindow();
                }
            }
            catch (Java.Lang.Exception exp)
            {
                Log.Error("Error in markOnMap.", exp.ToString(), false);
            }
        }

        private global::Android.Gms.Maps.Model.BitmapDescriptor getMarkerIconFromDrawable(global::Android.Graphics.Drawables.Drawable drawable)
        {
            Bitmap b = ((BitmapDrawable)drawable).Bitmap;
            int resizeDimension = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 42, Resources.DisplayMetrics);
            BitmapDrawable bitmapDrawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(b, resizeDimension, resizeDimension, true));
            Canvas canvas = new Canvas();
            Bitmap bitmap = Bitmap.CreateBitmap(bitmapDrawable.IntrinsicWidth, bitmapDrawable.IntrinsicHeight, Bitmap.Config.Argb8888);
            canvas.SetBitmap(bitmap);
            bitmapDrawable.SetBounds(0, 0, bitmapDrawable.IntrinsicWidth, bitmapDrawable.IntrinsicHeight);
            bitmapDrawable.Draw(canvas);
            return BitmapDescriptorFactory.FromBitmap(bitmap);
        }

        private void updateCameraPosition(LatLng pos)
        {
            try
            {
                CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(pos, 14);
                map.AnimateCamera(cameraUpdate);
            }
            catch (Exception exp)
            {
                Log.Error("Error in updateCameraPosition.", exp.ToString(), false);
            }
        }

        public void setRoute()
        {
            if (map != null && Activity != null && App.Current.CurrentLocation != null)
            {
                Activity.RunOnUiThread(() => spinner.Visibility = ViewStates.Visible);
                latLngSource = new LatLng(App.Current.CurrentLocation.Latitude, App.Current.CurrentLocation.Longitude);
                LatLngBounds.Builder builder = new LatLngBounds.Builder();
                builder.Include(latLngSource);
                builder.Include(latLngDestination);
                LatLngBounds bounds = builder.Build();
                Activity.RunOnUiThread(async () =>
                {
                    try
                    {
                        map.AnimateCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 300));
                    }
                    catch (Exception exp)
                    {
                        Log.Error("setRoute", exp.Message, false);
                    }
                });
                processOnMap();
                Activity.RunOnUiThread(() => spinner.Visibility = ViewStates.Gone);
            }
        }

        #region location manager
        public void OnLocationChanged(global::Android.Locations.Location location)
        {
            Log.Debug($"Got signal from {location.Provider} {location.Latitude} {location.Longitude}");
        }

        public void OnProviderDisabled(string provider)
        {

        }

        public void OnProviderEnabled(string provider)
        {

        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {

        }
        #endregion

        public void OpenComment()
        {
           
        }
    }
}
