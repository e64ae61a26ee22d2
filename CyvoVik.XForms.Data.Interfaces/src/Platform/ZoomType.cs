namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    /// <summary>
    /// Enum containing the distance from a point on map
    /// </summary>
    public enum ZoomType
    {
        /// <summary>
        /// Zoom off
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Zoom city
        /// </summary>
        CITY = 1,
        /// <summary>
        /// Zoom street
        /// </summary>
        STREET = 2,
        /// <summary>
        /// Zoom street with door number
        /// </summary>
        DOOR = 3
    }
}
