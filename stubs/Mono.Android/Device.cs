// Stand-in for the Android device itself (no Android type): where the device keeps the app's data
// (setting CYVOVIK_ANDROID_DATA, default ~/.cyvovik-android), which assembly is the installed app,
// and the packaged resources (AndroidManifest.xml, res/...) that the app's assemblies embed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Android
{
    internal static class Device
    {
        private static readonly Lazy<string> dataDir = new Lazy<string>(() =>
        {
            string dir = System.Environment.GetEnvironmentVariable("CYVOVIK_ANDROID_DATA");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".cyvovik-android");
            Directory.CreateDirectory(dir);
            return Path.GetFullPath(dir);
        });

        /// <summary>The app's private data folder (/data/data/&lt;package&gt; on a device).</summary>
        public static string DataDir => dataDir.Value;

        public static string Folder(params string[] parts)
        {
            string dir = Path.Combine(new[] { DataDir }.Concat(parts).ToArray());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>The app's assembly: the one whose ResourceDesigner attribute says IsApplication.</summary>
        public static Assembly AppAssembly =>
            AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a =>
                !a.IsDynamic && a.GetCustomAttributes<ResourceDesignerAttribute>().Any(r => r.IsApplication));

        /// <summary>
        /// A packaged file (e.g. "Resources/layout/X.xml", "AndroidManifest.xml"): the app's first,
        /// then any library's, as the build merges library resources into the app's package.
        /// </summary>
        public static Stream OpenPackaged(string name)
        {
            var app = AppAssembly;
            var assemblies = new[] { app }.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != app && !a.IsDynamic));
            foreach (var assembly in assemblies.Where(a => a != null))
            {
                var stream = assembly.GetManifestResourceStream(name);
                if (stream != null)
                    return stream;
            }
            return null;
        }

        /// <summary>The id of the app's resource of this name, looked up in its Resource class.</summary>
        public static int ResourceId(string kind, string name)
        {
            var field = ResourceFields(kind).FirstOrDefault(f => f.Name == name);
            if (field == null)
                throw new Android.Content.Res.Resources.NotFoundException($"{kind}.{name}");
            return (int)field.GetValue(null);
        }

        private static FieldInfo[] ResourceFields(string kind)
        {
            var app = AppAssembly;
            var designer = app?.GetCustomAttributes<ResourceDesignerAttribute>().First(r => r.IsApplication);
            var resourceClass = designer == null ? null : app.GetType(designer.FullName);
            var kindClass = resourceClass?.GetNestedType(kind);
            return kindClass?.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)).ToArray()
                ?? new FieldInfo[0];
        }

        /// <summary>The name of the app's resource with this id, looked up in its Resource class.</summary>
        public static string ResourceName(string kind, int id)
        {
            var field = ResourceFields(kind).FirstOrDefault(f => (int)f.GetValue(null) == id);
            if (field == null)
                throw new Android.Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x} ({kind})");
            return field.Name;
        }
    }
}
