// Stand-in for Mono.Android's Android.Net.Uri, Android.Database cursors, Android.Provider
// (the contacts provider's URIs; Settings.Secure with this device's fixed ANDROID_ID),
// Android.Telephony (a device without SIM or IMEI), Android.Accounts, Android.Locations
// (Location; a Geocoder that looks names and positions up in its data file places.tsv) and
// the Android.Manifest permission names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
                // Host keeps any user info and port in the authority, which Android's Host strips.
                Host = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                rest = slash < 0 ? "" : rest.Substring(slash);
            }
            // Path stays percent-encoded here, where Android's Path decodes it.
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

        /// <summary>
        /// Takes a row of any length, where Android throws when its length differs from the number
        /// of columns.
        /// </summary>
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

        /// <summary>
        /// A null value gives an empty string, where Android's MatrixCursor returns null.
        /// </summary>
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
    /// A geocoder that knows the places of its data file (places.tsv: the provincial capitals, other
    /// towns and streets, at their coordinates). A name is matched against it, case and accents
    /// aside, the most specific match first: street and number, street, town, province (its
    /// capital); a position answers the nearest place.
    /// </summary>
    public class Geocoder : Java.Lang.Object
    {
        private static readonly Lazy<List<string[]>> places = new Lazy<List<string[]>>(() =>
        {
            using (var reader = new System.IO.StreamReader(typeof(Geocoder).Assembly.GetManifestResourceStream("places.tsv")))
                return reader.ReadToEnd().Split('\n').Where(line => line.Length > 0 && !line.StartsWith("#")).Skip(1)
                    .Select(line => line.Split('\t')).ToList();
        });

        public Geocoder(Android.Content.Context context) { }

        /// <summary>
        /// Always true in this stub, where Android reports whether a geocoding backend is
        /// installed.
        /// </summary>
        public static bool IsPresent => true;

        public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
        {
            double Distance(string[] place)
            {
                double north = Coordinate(place[5]) - latitude;
                double east = (Coordinate(place[6]) - longitude) * Math.Cos(latitude * Math.PI / 180);
                return north * north + east * east;
            }
            // The coordinates get no range check here, where Android throws
            // IllegalArgumentException for a latitude outside -90..90 or a longitude outside
            // -180..180.
            return Task.FromResult<IList<Address>>(places.Value.OrderBy(Distance).Take(maxResults)
                .Select(place => Answer(place, place[0].Length > 0 ? 4 : 2)).ToList());
        }

        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults)
        {
            string query = Plain(locationName);
            int Level(string[] place)
            {
                if (place[0].Length > 0)
                    return !Names(place[0]).Any(query.Contains) ? 0 : query.Contains(" " + place[1] + " ") ? 4 : 3;
                return Names(place[3]).Any(query.Contains) ? 2 : Names(place[4]).Any(query.Contains) ? 1 : 0;
            }
            // Between two places of one level, the one whose town the name also gives goes first.
            var found = places.Value.Select(place => (place, level: Level(place)))
                .Where(match => match.level > 0)
                .OrderByDescending(match => match.level)
                .ThenByDescending(match => Names(match.place[3]).Any(query.Contains));
            return Task.FromResult<IList<Address>>(found.Take(maxResults).Select(match => Answer(match.place, match.level)).ToList());
        }

        private static double Coordinate(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>Lower case, without accents, words split by single spaces, with a space at each end.</summary>
        private static string Plain(string text)
        {
            var letters = text.Normalize(System.Text.NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                .Select(c => char.IsLetterOrDigit(c) ? char.ToLowerInvariant(c) : ' ');
            return " " + string.Join(" ", new string(letters.ToArray()).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) + " ";
        }

        private static IEnumerable<string> Names(string names) => names.Split('/').Select(Plain);

        /// <summary>The place as an address of this level: the street and number (4), the street (3), the town.</summary>
        private static Address Answer(string[] place, int level)
        {
            string town = place[3].Split('/')[0];
            var address = new Address { Latitude = Coordinate(place[5]), Longitude = Coordinate(place[6]), CountryCode = "ES" };
            if (level == 4)
            {
                address.Thoroughfare = place[0];
                address.SubThoroughfare = place[1];
                address.SetAddressLine(0, $"{place[0]} {place[1]}, {place[2]} {town}");
            }
            else if (level == 3)
            {
                address.Thoroughfare = place[0];
                address.SetAddressLine(0, $"{place[0]}, {town}");
            }
            else
            {
                address.SetAddressLine(0, town);
            }
            return address;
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
