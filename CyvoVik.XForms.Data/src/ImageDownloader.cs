/*
 * Fetches the URL as a stream through the shared HttpClient and passes it to
 * Services.FileService.Write under the given directory and name.
 */
using System;
using System.Threading.Tasks;

namespace CyvoVik.XForms.Data
{
    public class ImageDownloader
    {
        public async Task DownloadImage(string url, string directory, string fileName)
        {
            var stream = await Services.HttpClientFactory.Default().GetStreamAsync(new Uri(url));
            await Services.FileService.Write(stream, directory, fileName);
        }
    }
}
