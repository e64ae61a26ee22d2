/*
 * Stores typed preferences as JSON text. SetKey serializes any object with Json.NET, and GetKey
 * deserializes it back, returning default(T) for missing, empty or whitespace values.
 */
using CyvoVik.XForms.Data.Interfaces.Platform;
using Newtonsoft.Json;

namespace CyvoVik.XForms.Data
{
    public static class PreferencesServiceExtensions
    {
        public static T GetKey<T>(this IPreferencesService preferences, string key)
        {
            var json = preferences.GetRawKey(key, "");
            return string.IsNullOrWhiteSpace(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        public static void SetKey(this IPreferencesService preferences, string key, object value)
        {
            var json = JsonConvert.SerializeObject(value);

            preferences.SetRawKey(key, json);
        }
    }
}
