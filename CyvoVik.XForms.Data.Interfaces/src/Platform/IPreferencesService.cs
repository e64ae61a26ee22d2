namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    /// <summary>
    /// Defines a service to use for setting and/or updating preferences.
    /// </summary>
    public interface IPreferencesService
    {
        /// <summary>
        /// Gets the raw value of the specified key.
        /// </summary>
        /// <param name="key">The key to retrieve.</param>
        /// <param name="defaultValue">The default value to return if the key is not associated with a value.</param>
        /// <returns>The value associated to the key if found, otherwise the default value specified.</returns>
        string GetRawKey(string key, string defaultValue);

        /// <summary>
        /// Sets the raw value for the specified key.
        /// </summary>
        /// <param name="key">The key to set.</param>
        /// <param name="value">The raw value to associate with the key.</param>
        void SetRawKey(string key, string value);

        /// <summary>
        /// Gets whether the specified key is contained in the preferences service.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>Whether the key is contained or not.</returns>
        bool ContainsKey(string key);

        /// <summary>
        /// Gets the value of the specified key.
        /// The value is deserialized from prefered OS source.
        /// </summary>
        /// <typeparam name="T">The desired type the key associated value will be deserialized into.</typeparam>
        /// <param name="key">The key to retrieve.</param>
        /// <returns>The value associated to the key.</returns>
        T GetKey<T>(string key);

        /// <summary>
        /// Sets the value of the specified key.
        /// The value is serialized to the prefered OS format and stored in the prefered OS target before persisting it.
        /// </summary>
        /// <param name="key">The key to set.</param>
        /// <param name="value">The value to associate with the key.</param>
        void SetKey(string key, object value);
    }
}
