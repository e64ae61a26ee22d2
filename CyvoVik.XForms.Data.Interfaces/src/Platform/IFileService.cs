namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// IFileService interface
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// Writes file.
        /// </summary>
        /// <param name="stream">The stream with the file content.</param>
        /// <param name="directory">Directory of the file.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>A boolean indicating success.</returns>
        Task<bool> Write(Stream stream, string directory, string fileName);

        /// <summary>
        /// Reads an image and returns a stream.
        /// </summary>
        /// <param name="directoryName">Name of the directory.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>A stream with the information about the image.</returns>
        Task<Stream> Read(string directoryName, string fileName);
    }
}
