// Stand-in for Google Play services' location API (Android.Gms.Location): the location settings
// are always satisfied, and the fused location provider reports this device's position, the
// setting CYVOVIK_GEO_POSITION ("lat,lon", invariant culture; default 40.4168,-3.7038), to each
// listener on the main looper as soon as updates are requested.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.Gms.Common.Apis;
using Android.OS;

namespace Android.Gms.Location
{
    public interface ILocationListener : Android.Runtime.IJavaObject
    {
        void OnLocationChanged(Android.Locations.Location location);
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityBalancedPowerAccuracy = 102;

        public LocationRequest SetInterval(long millis) => this;
        public LocationRequest SetFastestInterval(long millis) => this;
        public LocationRequest SetPriority(int priority) => this;
    }

    public class LocationSettingsRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder AddLocationRequest(LocationRequest request) => this;

            public LocationSettingsRequest Build() => new LocationSettingsRequest();
        }
    }

    public static class LocationSettingsStatusCodes
    {
        public const int Success = 0;
        public const int ResolutionRequired = 6;
        public const int SettingsChangeUnavailable = 8502;
    }

    public class LocationSettingsResult : Java.Lang.Object
    {
        internal LocationSettingsResult(Statuses status)
        {
            Status = status;
        }

        public Statuses Status { get; }
    }

    public class SettingsApi : Java.Lang.Object
    {
        public Task<LocationSettingsResult> CheckLocationSettingsAsync(GoogleApiClient client, LocationSettingsRequest request) =>
            Task.FromResult(new LocationSettingsResult(new Statuses(LocationSettingsStatusCodes.Success)));
    }

    public class FusedLocationProviderApi : Java.Lang.Object
    {
        private readonly HashSet<ILocationListener> listeners = new HashSet<ILocationListener>();

        /// <summary>
        /// Never null here, because Position either returns a location or throws; the real API
        /// returns null when no location is known yet.
        /// </summary>
        public Android.Locations.Location GetLastLocation(GoogleApiClient client) => Position();

        public Task RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener)
        {
            lock (listeners)
                listeners.Add(listener);
            // Posts a single report and ignores the request's interval and priority, whereas the
            // real provider keeps sending updates at that interval until they are removed.
            new Handler(Looper.MainLooper).Post(() =>
            {
                bool listening;
                lock (listeners)
                    listening = listeners.Contains(listener);
                if (listening)
                    listener.OnLocationChanged(Position());
            });
            return Task.CompletedTask;
        }

        public Task RemoveLocationUpdates(GoogleApiClient client, ILocationListener listener)
        {
            lock (listeners)
                listeners.Remove(listener);
            return Task.CompletedTask;
        }

        private static Android.Locations.Location Position()
        {
            string setting = System.Environment.GetEnvironmentVariable("CYVOVIK_GEO_POSITION");
            if (string.IsNullOrEmpty(setting))
                setting = "40.4168,-3.7038";
            var parts = setting.Split(',');
            if (parts.Length != 2)
                throw new FormatException("CYVOVIK_GEO_POSITION is not \"lat,lon\": " + setting);
            return new Android.Locations.Location("fused")
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            };
        }
    }

    public static class LocationServices
    {
        public static Api API { get; } = new Api();
        public static SettingsApi SettingsApi { get; } = new SettingsApi();
        public static FusedLocationProviderApi FusedLocationApi { get; } = new FusedLocationProviderApi();
    }
}
