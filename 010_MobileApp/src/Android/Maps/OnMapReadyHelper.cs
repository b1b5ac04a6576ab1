/*
 * Receives the Google Maps ready callback, keeps the map and raises MapReadyAction with it.
 */
using Android.Gms.Maps;
using System;

namespace MobileApp.Android.Maps
{
    /// <summary>
    /// Derives from Java.Lang.Object so it can implement the Java callback interface.
    /// </summary>
    public class OnMapReadyHelper : Java.Lang.Object, IOnMapReadyCallback
    {
        /// <summary>
        /// Null until OnMapReady runs. Code that subscribes later misses the event and has to read
        /// this property instead.
        /// </summary>
        public GoogleMap Map { get; private set; }
        public event Action<GoogleMap> MapReadyAction;

        public void OnMapReady(GoogleMap googleMap)
        {
            this.Map = googleMap;

            if (MapReadyAction != null)
                MapReadyAction(Map);
        }
    }
}
