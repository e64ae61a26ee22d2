namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    /// <summary>
    /// Defines a set of constants for use as preferences keys.
    /// </summary>
    public static class PreferencesKeys
    {
        /// <summary>
        /// The provinces key.
        /// </summary>
        public const string PROVINCES_KEY = "Provinces";

        /// <summary>
        /// The countries key.
        /// </summary>
        public const string COUNTRIES_KEY = "Countrie";

        /// <summary>
        /// The search history key of search company results
        /// </summary>
        public const string COMPANY_SEARCH_HISTORY = "Location.SearchHistory";

        /// <summary>
        /// The search history key of search location results
        /// </summary>
        public const string LOCATION_SEARCH_HISTORY = "Company.SearchHistory";

        /// <summary>
        /// The bookmarks key
        /// </summary>
        public const string COMPANY_BOOKMARKS = "Bookmarks.empresa";

        /// <summary>
        /// The search history key of search administrator results
        /// </summary>
        public const string ADMINISTRATOR_SEARCH_HISTORY = "Administrator.SearchHistory";
    }
}
