/*
 * Stores typed preference values as JSON strings, leaving the raw string storage to platform
 * subclasses.
 */
using CyvoVik.XForms.Data.Interfaces.Platform;
using Newtonsoft.Json;

namespace CyvoVik.XForms.Data.Platform
{
    public abstract class GenericPreferencesService : IPreferencesService
    {
        #region Interface Implementation

        #region Methods

        public T GetKey<T>(string key)
        {
            try
            {
                var strValue = GetRawKey(key, "");

                // A missing, blank or literal "null" value gives default(T), such as null for
                // classes or 0 for int.
                if (string.IsNullOrWhiteSpace(strValue) || strValue == "null")
                    return default(T);

                return JsonConvert.DeserializeObject<T>(strValue);
            }
            catch (JsonReaderException)
            {
                // Malformed JSON is cleared so that later reads return the default without failing
                // again.
                SetRawKey(key, "");

                return default(T);
            }
        }

        public void SetKey(string key, object value)
        {
            // A null value serializes to "null", which GetKey reads back as default(T).
            string jsonObject = JsonConvert.SerializeObject(value);
            SetRawKey(key, jsonObject);
        }

        #endregion

        #endregion

        #region Métodos Abstractos
        public abstract string GetRawKey(string key, string defaultValue);

        public abstract void SetRawKey(string key, string value);

        public abstract bool ContainsKey(string key);
        #endregion
    }
}
