// Stand-in for Mono.Android's Android.Content (+ .PM, .Res): the Context that activities and the
// application are, Intents that carry their action, data Uri, type, flags and extras, and
// SharedPreferences kept in shared_prefs/<name>.xml of the stand-in's data folder (read from the
// file on every read, written to it on every Apply), package info read from the app's packaged
// AndroidManifest.xml, and resources (drawables, layouts) read from the app's packaged Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    [Flags]
    public enum ActivityFlags
    {
        ReorderToFront = 0x20000
    }

    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string TelephonyService = "phone";
        public const string WindowService = "window";

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual string PackageName => PackageManager.Manifest.PackageName;

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public virtual Resources Resources => Resources.Instance;

        /// <summary>The app's files folder: files/ in the stand-in's data folder.</summary>
        public virtual Java.IO.File FilesDir => new Java.IO.File(Device.Folder("files"));

        /// <summary>A private folder of the app: app_&lt;name&gt;/ in the stand-in's data folder.</summary>
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => new Java.IO.File(Device.Folder("app_" + name));

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
            new SharedPreferences(Path.Combine(Device.Folder("shared_prefs"), name + ".xml"));

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case LayoutInflaterService: return new Android.Views.LayoutInflater(this);
                case WindowService: return new Android.Views.WindowManager();
                default: return null;
            }
        }

        /// <summary>The app holds every permission it asks for on this device.</summary>
        public virtual Permission CheckCallingOrSelfPermission(string permission) => Permission.Granted;

        public virtual void StartActivity(Intent intent) => ActivityManager.Start(intent, null, -1);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        private readonly Bundle extras = new Bundle();

        public Intent() { }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>An explicit intent: it starts the activity of this type.</summary>
        public Intent(Context packageContext, Type type)
        {
            // packageContext is ignored here; Android uses it to give the component its package.
            Component = type;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        /// <summary>
        /// Hands out the intent's own bundle, which is never null, where Android's Extras returns a
        /// copy, or null when no extra was put.
        /// </summary>
        public Bundle Extras => extras;

        /// <summary>The activity class an explicit intent names.</summary>
        public Type Component { get; set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value) { extras.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { extras.Put(name, value); return this; }

        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value)
        {
            extras.Put(name, value);
            return this;
        }

        public void RemoveExtra(string name) => extras.Remove(name);

        public string GetStringExtra(string name) => extras.TryGet(name, out var v) ? v as string : null;

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Component != null) parts.Add("cmp=" + Component.FullName);
            // Lists every extra with its value, where Android's ToString prints only "(has
            // extras)".
            foreach (var e in extras.Entries)
                parts.Add(e.Key + "=" + (e.Value is IEnumerable<IParcelable> list ? "[" + string.Join(", ", list) + "]" : e.Value));
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public class IntentSender : Java.Lang.Object
    {
        public class SendIntentException : Java.Lang.Exception
        {
        }
    }

    public sealed class ContentValues : Java.Lang.Object, IParcelable
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void Put(string key, string value) => values[key] = value;

        public override string ToString() => string.Join(" ", values.Select(v => v.Key + "=" + v.Value));
    }

    /// <summary>
    /// The content providers of this device. Its address book is empty: every query answers a cursor
    /// with no rows.
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // The uri, selection, arguments and sort order are ignored, and a null projection
            // gives a cursor with no columns, where Android would return every column of the
            // provider.
            return new MatrixCursor(projection ?? new string[0]);
        }
    }

    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
    }

    /// <summary>
    /// Preferences in Android's own file format (&lt;map&gt;&lt;string name="k"&gt;v&lt;/string&gt;&lt;/map&gt;). The file is the
    /// only state, so every instance, and a later start of the app, reads what was applied.
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, object> locks = new Dictionary<string, object>();
        private readonly string file;
        private readonly object gate;

        public SharedPreferences(string file)
        {
            this.file = file;
            lock (locks)
            {
                if (!locks.TryGetValue(file, out gate))
                    locks[file] = gate = new object();
            }
        }

        public bool Contains(string key) => Read().ContainsKey(key);

        public string GetString(string key, string defValue) => Read().TryGetValue(key, out var v) ? v : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private Dictionary<string, string> Read()
        {
            lock (gate)
            {
                var map = new Dictionary<string, string>();
                // Only string entries are read, where Android's file also holds int, long, float,
                // boolean and string-set entries.
                if (File.Exists(file))
                    foreach (var e in XDocument.Load(file).Root.Elements("string"))
                        map[(string)e.Attribute("name")] = e.Value;
                return map;
            }
        }

        private void Write(Dictionary<string, string> changes)
        {
            lock (gate)
            {
                var map = Read();
                foreach (var c in changes)
                    map[c.Key] = c.Value;
                var doc = new XDocument(new XElement("map", map.Select(kv => new XElement("string", new XAttribute("name", kv.Key), kv.Value))));
                string tmp = file + ".tmp";
                doc.Save(tmp);
                File.Copy(tmp, file, true);
                File.Delete(tmp);
            }
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, string> changes = new Dictionary<string, string>();

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes[key] = value;
                return this;
            }

            /// <summary>
            /// Writes the file before returning, where Android's Apply updates its in-memory map at
            /// once and writes the file in the background.
            /// </summary>
            public void Apply() => owner.Write(changes);
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    /// <summary>Knows one installed package: the app, as its packaged AndroidManifest.xml describes it.</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        private static readonly Lazy<PackageInfo> manifest = new Lazy<PackageInfo>(() =>
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            using (var stream = Device.OpenPackaged("AndroidManifest.xml"))
            {
                if (stream == null)
                    throw new InvalidOperationException("The app's assembly packages no AndroidManifest.xml");
                var root = XDocument.Load(stream).Root;
                return new PackageInfo
                {
                    PackageName = (string)root.Attribute("package"),
                    VersionName = (string)root.Attribute(android + "versionName"),
                    VersionCode = (int?)root.Attribute(android + "versionCode") ?? 1
                };
            }
        });

        internal static PackageInfo Manifest => manifest.Value;

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Manifest.PackageName)
                throw new NameNotFoundException(packageName);
            return Manifest;
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: the display metrics of this device (1080x1920 px, density 2.625) and the
    /// drawables and layouts packaged as Resources/&lt;kind&gt;/&lt;name&gt;.* by the app or its libraries.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            string name = Device.ResourceName("Drawable", id);
            using (var stream = Device.OpenPackaged("Resources/drawable/" + name + ".png"))
            {
                if (stream == null)
                    throw new NotFoundException("drawable/" + name);
                // A PNG's IHDR chunk starts at byte 16 with its width and height (big-endian).
                var header = new byte[24];
                stream.Read(header, 0, header.Length);
                int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
                int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
                // The bitmap takes the PNG's size but none of its pixels and no density scaling,
                // where Android decodes the image and scales a drawable/ image by the display
                // density.
                return new Android.Graphics.Drawables.BitmapDrawable(this, new Android.Graphics.Bitmap(width, height));
            }
        }

        internal XDocument GetLayout(int id)
        {
            string name = Device.ResourceName("Layout", id);
            using (var stream = Device.OpenPackaged("Resources/layout/" + name + ".xml"))
            {
                if (stream == null)
                    throw new NotFoundException("layout/" + name);
                return XDocument.Load(stream);
            }
        }

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string name) : base(name) { }
        }
    }
}
