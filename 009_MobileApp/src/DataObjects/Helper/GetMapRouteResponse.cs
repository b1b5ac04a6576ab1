/*
 * Response holding the route for one element as an ordered list of points, with latitude,
 * longitude and altitude for each.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MobileApp.DataObjects.Helper
{
    public class GetMapRouteResponse : ResponseBase
    {
        /// <summary>
        /// Points starts empty, so a response missing "ps" still has a usable list.
        /// </summary>
        public GetMapRouteResponse()
        {
            Points = new List<MapRoutePoint>();
        }

        [JsonProperty("eid")]
        public int ElementId { get; set; }

        [JsonProperty("ps")]
        public List<MapRoutePoint> Points { get; set; }
    }

    public class MapRoutePoint
    {
        [JsonProperty("lt")]
        public double Latitude { get; set; }

        [JsonProperty("lg")]
        public double Longitude { get; set; }

        /// <summary>
        /// Altitude is an int, while latitude and longitude are doubles.
        /// </summary>
        [JsonProperty("a")]
        public int Altitude { get; set; }
    }
}
