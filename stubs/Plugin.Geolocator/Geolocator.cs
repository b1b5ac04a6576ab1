// Stand-in for Xam.Plugin.Geolocator: the device's position from FORMSDEVICE_LOCATION ("lat,lon"), no geocoder
// (no address is found for a position).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    /// <summary>
    /// Every query re-reads FORMSDEVICE_LOCATION through Fix, so a change to the variable shows up
    /// on the next call and nothing is cached. A value such as "12.5, 45.1" splits on the comma and
    /// the space into "12.5", "" and "45.1"; the first and last parts become the position. A value
    /// that does not parse gives a null position, and IsGeolocationEnabled is then false.
    /// </summary>
    public class Position
    {
        public Position() { }
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; Timestamp = DateTimeOffset.UtcNow; }
        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double AltitudeAccuracy { get; set; }
        public double Accuracy { get; set; }
        public double Heading { get; set; }
        public double Speed { get; set; }
    }

    public class Address
    {
        public string CountryCode { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public enum GeolocationError { PositionUnavailable, Unauthorized }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) { Position = position; }
        public Position Position { get; }
    }

    public class PositionErrorEventArgs : EventArgs
    {
        public PositionErrorEventArgs(GeolocationError error) { Error = error; }
        public GeolocationError Error { get; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        bool IsListening { get; }
        event EventHandler<PositionEventArgs> PositionChanged;
        event EventHandler<PositionErrorEventArgs> PositionError;
        Task<Position> GetLastKnownLocationAsync();
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
        Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null);
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, object listenerSettings = null);
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new DeviceGeolocator();

        sealed class DeviceGeolocator : IGeolocator
        {
            static Position Fix()
            {
                var parts = (Environment.GetEnvironmentVariable("FORMSDEVICE_LOCATION") ?? "").Split(',', ' ');
                return parts.Length >= 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                    && double.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon) ? new Position(lat, lon) : null;
            }

            public double DesiredAccuracy { get; set; } = 100;
            public bool IsGeolocationAvailable => true;
            public bool IsGeolocationEnabled => Fix() != null;
            public bool IsListening { get; private set; }
            public event EventHandler<PositionEventArgs> PositionChanged;
            public event EventHandler<PositionErrorEventArgs> PositionError;
            public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(Fix());
            /// <summary>
            /// The timeout, token and includeHeading arguments are ignored here, and no satellite
            /// fix is awaited as the plugin does; the result is null when no position can be read.
            /// </summary>
            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false) => Task.FromResult(Fix());
            public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null) => Task.FromResult<IEnumerable<Address>>(new List<Address>());

            /// <summary>Listening reports the device's fix once, or that no position is available.</summary>
            public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, object listenerSettings = null)
            {
                IsListening = true;
                var fix = Fix();
                if (fix != null) PositionChanged?.Invoke(this, new PositionEventArgs(fix));
                else PositionError?.Invoke(this, new PositionErrorEventArgs(GeolocationError.PositionUnavailable));
                return Task.FromResult(true);
            }

            public Task<bool> StopListeningAsync() { IsListening = false; return Task.FromResult(true); }
        }
    }
}
