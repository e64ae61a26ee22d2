// Stand-in for Mono.Android's Android.Net.Uri, Android.Database cursors, Android.Provider
// (the contacts provider's URIs; Settings.Secure with this device's fixed ANDROID_ID),
// Android.Telephony (a device without SIM or IMEI), Android.Accounts, Android.Locations
// (Location; a Geocoder that answers a place name with the position of the setting
// CYVOVIK_GEO_POSITION, default 40.4168,-3.7038, and knows no street for a position) and
// the Android.Manifest permission names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Android.Net
{
    /// <summary>A URI as Android parses it: scheme, then "//authority", then the path.</summary>
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
            int colon = text.IndexOf(':');
            string rest = text;
            int firstSlash = text.IndexOf('/');
            if (colon > 0 && (firstSlash < 0 || firstSlash > colon))
            {
                Scheme = text.Substring(0, colon);
                rest = text.Substring(colon + 1);
            }
            int end = rest.IndexOfAny(new[] { '?', '#' });
            if (end >= 0)
                rest = rest.Substring(0, end);
            if (rest.StartsWith("//", StringComparison.Ordinal))
            {
                int slash = rest.IndexOf('/', 2);
                Host = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                rest = slash < 0 ? "" : rest.Substring(slash);
            }
            Path = rest;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme { get; }
        public string Host { get; }
        public string Path { get; }

        public string LastPathSegment
        {
            get
            {
                var segments = Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                return segments.Length == 0 ? null : System.Uri.UnescapeDataString(segments[segments.Length - 1]);
            }
        }

        public override string ToString() => text;
    }
}

namespace Android.Database
{
    public interface ICursor : Android.Runtime.IJavaObject
    {
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }

    /// <summary>A cursor over rows held in memory.</summary>
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly List<object[]> rows = new List<object[]>();
        private int position = -1;

        public MatrixCursor(string[] columnNames)
        {
            columns = columnNames;
        }

        public void AddRow(object[] columnValues) => rows.Add(columnValues);

        public bool MoveToFirst()
        {
            position = 0;
            return rows.Count > 0;
        }

        public bool MoveToNext()
        {
            if (position < rows.Count)
                position++;
            return position < rows.Count;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);

        public string GetString(int columnIndex) => Convert.ToString(rows[position][columnIndex], CultureInfo.InvariantCulture);

        public int GetInt(int columnIndex) => Convert.ToInt32(rows[position][columnIndex], CultureInfo.InvariantCulture);

        public long GetLong(int columnIndex) => Convert.ToInt64(rows[position][columnIndex], CultureInfo.InvariantCulture);

        public void Close() { }
    }
}

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }
}

namespace Android.Provider
{
    public enum PhoneDataKind
    {
        FaxWork = 4,
        FaxHome = 5,
        OtherFax = 13
    }

    public static class ContactsContract
    {
        public static class Contacts
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/contacts");

            public static Android.Net.Uri GetLookupUri(long contactId, string lookupKey) =>
                Android.Net.Uri.Parse($"content://com.android.contacts/contacts/lookup/{lookupKey}/{contactId}");
        }

        public static class Data
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data");
        }

        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data/phones");
            }

            public static class Email
            {
                public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data/emails");
            }
        }
    }

    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>This device's fixed secure settings: its ANDROID_ID.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? "5f2a9c61d0b7e384" : null;
        }
    }
}

namespace Android.Telephony
{
    /// <summary>A device without SIM: no device id, no SIM serial.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => null;
        public string SimSerialNumber => null;
    }
}

namespace Android.Accounts
{
    public class Account : Java.Lang.Object
    {
        public Account(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public string Type { get; }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>This device's position: the setting CYVOVIK_GEO_POSITION ("lat,lon"), default Madrid.</summary>
        internal static Location FromSetting(string provider)
        {
            string setting = Environment.GetEnvironmentVariable("CYVOVIK_GEO_POSITION");
            if (string.IsNullOrEmpty(setting))
                setting = "40.4168,-3.7038";
            var parts = setting.Split(',');
            if (parts.Length != 2)
                throw new FormatException("CYVOVIK_GEO_POSITION is not \"lat,lon\": " + setting);
            return new Location(provider)
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            };
        }
    }

    public class Address : Java.Lang.Object
    {
        private readonly List<string> lines = new List<string>();

        public int MaxAddressLineIndex => lines.Count - 1;
        public string GetAddressLine(int index) => lines[index];
        public void SetAddressLine(int index, string line)
        {
            while (lines.Count <= index)
                lines.Add(null);
            lines[index] = line;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string CountryCode { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
    }

    /// <summary>
    /// A geocoder without a map: a place name is found, in Spain, at this device's position (the
    /// setting CYVOVIK_GEO_POSITION), as a town (no street); a position has no known address.
    /// </summary>
    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Android.Content.Context context) { }

        public static bool IsPresent => true;

        public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
        {
            return Task.FromResult<IList<Address>>(new List<Address>());
        }

        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults)
        {
            var position = Location.FromSetting("geocoder");
            string name = locationName.EndsWith(", ES", StringComparison.Ordinal) ? locationName.Substring(0, locationName.Length - 4) : locationName;
            var address = new Address { Latitude = position.Latitude, Longitude = position.Longitude, CountryCode = "ES" };
            address.SetAddressLine(0, name);
            return Task.FromResult<IList<Address>>(new List<Address> { address });
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        }
    }
}
