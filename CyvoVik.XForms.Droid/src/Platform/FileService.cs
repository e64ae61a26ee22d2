/*
 * Saves a stream as a file in a named private app directory and reads that file back as an
 * in-memory stream, using Java file streams. Write returns false when a Java exception occurs.
 * Read turns a missing Java file into a .NET FileNotFoundException.
 */
using System.IO;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Platform;
using Java.IO;
using Android.Content;

namespace CyvoVik.XForms.Droid.Platform
{
    public class FileService : IFileService
    {
        public FileService()
        {
        }

        public async Task<bool> Write(Stream stream, string directoryName, string fileName)
        {
            // GetDir creates the named directory if it doesn't exist, and the file sits directly
            // inside it.
            Java.IO.File path = new Java.IO.File(Xamarin.Forms.Forms.Context.GetDir(directoryName, FileCreationMode.Private), fileName);

            FileOutputStream fos = null;
            try
            {
                fos = new FileOutputStream(path);

                await fos.WriteAsync(GetBytes(stream));
            }
            catch (Java.Lang.Exception e)
            {
                // The finally block still runs before false is returned, so a stream that was
                // opened is flushed and closed.
                return false;
            }
            finally
            {
                fos?.Flush();
                fos?.Close();
            }
            return true;
        }

        public async Task<Stream> Read(string directoryName, string fileName)
        {
            try
            {
                Java.IO.File path = new Java.IO.File(Xamarin.Forms.Forms.Context.GetDir(directoryName, FileCreationMode.Private), fileName);

                // The buffer is sized from the file's length on disk, so one ReadAsync call fills
                // it with the whole file.
                byte[] bFile = new byte[(int)path.Length()];

                await new FileInputStream(path).ReadAsync(bFile);

                return new MemoryStream(bFile);
            }
            catch (Java.IO.FileNotFoundException)
            {
                throw new System.IO.FileNotFoundException("File not found.");
            }
        }

        /// <summary>
        /// Copies everything from the stream's current position to its end into memory, then
        /// returns the bytes as one array.
        /// </summary>
        private byte[] GetBytes(Stream input)
        {
            MemoryStream ms = new MemoryStream();
            input.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
