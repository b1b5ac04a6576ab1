/*
 * Checks network connectivity through the system ConnectivityManager.
 */
using Android.Content;
using Android.Net;
using MobileApps.Common;
using System;

namespace MobileApp.Android.Maps
{
    public class MapHelper
    {
        /// <summary>
        /// Check if is connected.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <returns>The connected.</returns>
        internal static bool FnIsConnected(Context context)
        {
            try
            {
                var cm = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
                var ni = cm.ActiveNetworkInfo;

                // ActiveNetworkInfo is null when there is no default network, so a true result
                // needs both an active network and a connected state.
                if (ni != null && ni.IsConnected)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and reported as not connected, the same answer as having
                // no network.
                Log.Error("Error in FnIsConnected.", e.ToString());
                return false;
            }

            return false;
        }
    }
}
