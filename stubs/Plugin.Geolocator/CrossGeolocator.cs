// Stand-in for Xam.Plugin.Geolocator (package not served here): there is no device, so
// CrossGeolocator.Current answers the position in this machine's setting CYVOVIK_GEO_POSITION,
// "lat,lon" in the invariant culture (default 40.4168,-3.7038). A setting that is not two
// numbers fails the request with a FormatException.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new SettingGeolocator();
    }

    internal class SettingGeolocator : IGeolocator
    {
        private const string PositionSetting = "CYVOVIK_GEO_POSITION";
        private const string DefaultPosition = "40.4168,-3.7038";

        public Task<Position> GetPositionAsync(int timeoutMilliseconds)
        {
            var setting = Environment.GetEnvironmentVariable(PositionSetting);
            if (string.IsNullOrWhiteSpace(setting))
                setting = DefaultPosition;

            var parts = setting.Split(',');
            if (parts.Length != 2)
                throw new FormatException($"{PositionSetting} must be \"lat,lon\", not \"{setting}\".");

            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture)
            });
        }
    }
}
