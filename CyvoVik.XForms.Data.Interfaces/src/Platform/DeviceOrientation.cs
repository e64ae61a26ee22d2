namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    /// <summary>
    /// Defines the device orientation
    /// </summary>
    public enum DeviceOrientation
    {
        /// <summary>
        /// The orientation is unknown.
        /// </summary>
        Undefined,

        /// <summary>
        /// The horizontal position, where the height is smaller than the width.
        /// </summary>
        Landscape,

        /// <summary>
        /// The vertical position, where the width is smaller than the height.
        /// </summary>
        Portrait
    }
}
