namespace CyvoVik.XForms.Data.Interfaces.Localization
{
    using System.Globalization;

    /// <summary>
    /// Defines a service to manage language localization of texts.
    /// </summary>
    public interface ILocalizationService
    {
        /// <summary>
        /// Translates a given key.
        /// </summary>
        /// <param name="key">The key to translate.</param>
        /// <returns>The localized text for the given key.</returns>
        string Translate(string key);

        /// <summary>
        /// Tries to translate a given key, will return key if not fount instead of emptying strin.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string TryTranslate(string key);
    }

    /// <summary>
    /// Represents an interface to gather information to perform translations.
    /// </summary>
    public interface ILocalize
    {
        /// <summary>
        /// Returns the current culture information.
        /// </summary>
        /// <returns>The current culture information.</returns>
        CultureInfo GetCurrentCultureInfo();
    }
}
