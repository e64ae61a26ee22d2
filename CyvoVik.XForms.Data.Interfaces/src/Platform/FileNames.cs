namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    /// <summary>
    /// Holds useful constant data for string references
    /// </summary>
    public static class FileNames
    {
        /// <summary>
        /// The images folder name.
        /// </summary>
        public const string ImagesDirectory = "images";

        /// <summary>
        /// The partner logo location.
        /// </summary>
        public const string PartnerLogoBig = "partnerLogoBig";

        /// <summary>
        /// The small partner logo location.
        /// </summary>
        public const string PartnerLogoSmall = "partnerLogoSmall";
    }
}
