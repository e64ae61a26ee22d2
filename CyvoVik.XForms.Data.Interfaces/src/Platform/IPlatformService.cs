namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    using System.Threading.Tasks;
    using System.IO;

    /// <summary>
    /// Describes the necessary methods to acquire or set platform specific
    /// information.
    /// </summary>
    public interface IPlatformService
    {
        /// <summary>
        /// Gets the developing platform's OS name
        /// </summary>
        string OS { get; }

        /// <summary>
        /// Gets the developing platform's version name.
        /// </summary>
        string AppVersion { get; }

        /// <summary>
        /// Gets the device unique identifier.
        /// </summary>
        Task<string> GetDeviceUid();

        /// <summary>
        /// Gets the API version of the desired platform; currently only makes
        /// sense in the Android context, so it shouldn't be used for any other OS.
        /// </summary>
        int AndroidSDKVersion { get; }

        /// <summary>
        /// Returns the actual device orientation.
        /// </summary>
        /// <returns>The device orientation.</returns>
        DeviceOrientation GetOrientation();

        /// <summary>
        /// Gets the local storage path for the received relative path.
        /// </summary>
        /// <param name="relativePath">The relative path for the file.</param>
        /// <returns>The local storage path for the file.</returns>
        string GetLocalPath(string relativePath);

        /// <summary>
        /// Gets the local storage path for the the file inside the it's platform-specific downloads path.
        /// </summary>
        /// <param name="filename">The file name.</param>
        /// <returns>The file's local storage path</returns>
        string GetDownloadPath(string filename);

        /// <summary>
        /// Performs a platform specific web download 
        /// </summary>
        /// <param name="url">The url of the file to d/l</param>
        /// <param name="filename">The filename to store the file under</param>
        /// <returns></returns>
        Task WebDownload(string url, string filename);

        /// <summary>
        /// Writes the stream to the platform documents
        /// </summary>
        Task WriteToDocuments(Stream stream, string filename);

        /// <summary>
        /// Closes the application.
        /// </summary>
        void TerminateApp();
    }
}
