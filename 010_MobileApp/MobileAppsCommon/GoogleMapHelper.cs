using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApps.Common.Models.Maps;
using Newtonsoft.Json.Linq;

namespace MobileApps.Common
{
    /// <summary>Driving routes from the Google Directions API (GOOGLE_DIRECTIONS_URL points at another service).</summary>
    public static class GoogleMapHelper
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        static readonly string directionsUrl = Environment.GetEnvironmentVariable("GOOGLE_DIRECTIONS_URL") ?? "https://maps.googleapis.com/maps/api/directions/json";

        /// <summary>The points of the first route's overview line, or null when no route came back.</summary>
        public static async Task<List<Coordinates>> GetRoute(string apiKey, Coordinates from, Coordinates to)
        {
            try
            {
                var url = string.Format(CultureInfo.InvariantCulture, "{0}?origin={1},{2}&destination={3},{4}&key={5}", directionsUrl, from.lat, from.lng, to.lat, to.lng, Uri.EscapeDataString(apiKey ?? ""));
                var json = JObject.Parse(await client.GetStringAsync(url));
                var points = (string)json["routes"]?.First?["overview_polyline"]?["points"];
                return points == null ? null : Decode(points);
            }
            catch (Exception ex)
            {
                Log.Error("GetRoute failed.", ex.Message);
                return null;
            }
        }

        // The encoded polyline format: each value a zig-zag varint of 5-bit chunks offset by 63, deltas from the last point.
        static List<Coordinates> Decode(string encoded)
        {
            var result = new List<Coordinates>();
            int index = 0, lat = 0, lng = 0;
            while (index < encoded.Length)
            {
                lat += Next(encoded, ref index);
                lng += Next(encoded, ref index);
                result.Add(new Coordinates(lat / 1e5, lng / 1e5));
            }
            return result;
        }

        static int Next(string encoded, ref int index)
        {
            int shift = 0, value = 0, b;
            do
            {
                b = encoded[index++] - 63;
                value |= (b & 0x1f) << shift;
                shift += 5;
            } while (b >= 0x20 && index < encoded.Length);
            return (value & 1) != 0 ? ~(value >> 1) : value >> 1;
        }
    }
}
