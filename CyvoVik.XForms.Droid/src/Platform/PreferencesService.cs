/*
 * Stores raw string key/value pairs for GenericPreferencesService in one private SharedPreferences
 * file, opened once by the static constructor and shared by all instances. GetRawKey returns the
 * given default when a key is absent.
 */
using System.Linq;

using Android.Content;
using CyvoVik.XForms.Data.Platform;

namespace CyvoVik.XForms.Droid.Platform
{
    public class PreferencesService : GenericPreferencesService
    {
        const string SHARED_PREFERENCES_FILENAME = "cyvoVik.Settings";
        private static readonly ISharedPreferences sSharedPreferences;

        static PreferencesService()
        {
            sSharedPreferences = Xamarin.Forms.Forms.Context.GetSharedPreferences(SHARED_PREFERENCES_FILENAME, FileCreationMode.Private);
        }

        public override bool ContainsKey(string key)
        {
            return sSharedPreferences.Contains(key);
        }

        public override string GetRawKey(string key, string defaultValue)
        {
            return sSharedPreferences.GetString(key, defaultValue);
        }

        public override void SetRawKey(string key, string value)
        {
            var editor = sSharedPreferences.Edit();
            editor.PutString(key, value);
            // Apply writes to disk in the background, but the new value is visible to GetRawKey
            // immediately.
            editor.Apply();
        }
    }
}
