/*
 * Forwards each platform query and action to the IPlatformService implementation registered with
 * Xamarin.Forms' DependencyService, resolving it on every call. AppVersion is the exception: it is
 * read once in the constructor and kept.
 */
using System.IO;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Platform;
using Xamarin.Forms;

namespace CyvoVik.XForms.Data.Platform
{
    public class PlatformService: IPlatformService
    {
        public string AppVersion { get; private set; }

        public PlatformService()
        {
            // An implementation must be registered before this object is constructed, or Get
            // returns null and this line throws.
            AppVersion = DependencyService.Get<IPlatformService>().AppVersion;
        }

        public string OS
        {
            // Unlike AppVersion, OS is resolved again on each read.
            get { return DependencyService.Get<IPlatformService>().OS; }
        }

        public Task<string> GetDeviceUid()
        {
            return DependencyService.Get<IPlatformService>().GetDeviceUid();
        }

        public DeviceOrientation GetOrientation()
        {
            return DependencyService.Get<IPlatformService>().GetOrientation();
        }

        public string GetLocalPath(string relativePath)
        {
            return DependencyService.Get<IPlatformService>().GetLocalPath(relativePath);
        }

        public string GetDownloadPath(string filename)
        {
            return DependencyService.Get<IPlatformService>().GetDownloadPath(filename);
        }

        public async Task WriteToDocuments(Stream stream, string filename)
        {
            // The platform task is awaited here, so its exceptions surface from this call.
            await DependencyService.Get<IPlatformService>().WriteToDocuments(stream, filename);
        }

        public async Task WebDownload(string url, string filename)
        {
            await DependencyService.Get<IPlatformService>().WebDownload(url, filename);
        }

        public void TerminateApp()
        {
            DependencyService.Get<IPlatformService>().TerminateApp();
        }

        public int AndroidSDKVersion { get; }
    }
}
