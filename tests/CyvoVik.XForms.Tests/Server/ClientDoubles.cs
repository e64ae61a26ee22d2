// Test doubles for what 002's services get from the Android head (004, which does not build yet)
// through Xamarin.Forms' DependencyService: in-memory preferences, a fixed device id with a
// download folder, and a toast that shows nothing. ICryptographyService is 004's own
// CryptographyService, compiled into the tests from 004's source. Swap in 004's real
// implementations once 004 builds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Admin;
using CyvoVik.XForms.Data.Bookmark;
using CyvoVik.XForms.Data.Browse;
using CyvoVik.XForms.Data.Company;
using CyvoVik.XForms.Data.Factory;
using CyvoVik.XForms.Data.Interfaces.Admin;
using CyvoVik.XForms.Data.Interfaces.Bookmark;
using CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Cryptography;
using CyvoVik.XForms.Data.Interfaces.MicroDB;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Data.Interfaces.Register;
using CyvoVik.XForms.Data.Interfaces.Session;
using CyvoVik.XForms.Data.Interfaces.User;
using CyvoVik.XForms.Data.MicroDB;
using CyvoVik.XForms.Data.Payment;
using CyvoVik.XForms.Data.Platform;
using CyvoVik.XForms.Data.Register;
using CyvoVik.XForms.Data.Session;
using CyvoVik.XForms.Data.User;
using CyvoVik.XForms.Droid.Cryptography;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CyvoVik.XForms.Tests.Server
{
    /// <summary>DependencyService needs Device.PlatformServices; on plain .NET only GetAssemblies is asked for.</summary>
    public class PlainPlatformServices : DispatchProxy
    {
        protected override object Invoke(MethodInfo method, object[] args) =>
            method.Name == nameof(IPlatformServices.GetAssemblies) ? new Assembly[0] : throw new NotSupportedException(method.Name);
    }

    public class MemoryPreferences : GenericPreferencesService
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public override string GetRawKey(string key, string defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
        public override void SetRawKey(string key, string value) => values[key] = value;
        public override bool ContainsKey(string key) => values.ContainsKey(key);
    }

    public class FixedDevicePlatform : IPlatformService
    {
        readonly string folder;
        public FixedDevicePlatform(string folder) => this.folder = folder;
        public string OS => "Android";
        public string AppVersion => "3.2.0";
        public int AndroidSDKVersion => 0;
        public Task<string> GetDeviceUid() => Task.FromResult("test-device-0001");
        public Data.Interfaces.Platform.DeviceOrientation GetOrientation() => default;
        public string GetLocalPath(string relativePath) => Path.Combine(folder, relativePath);
        public string GetDownloadPath(string filename) => Path.Combine(folder, filename);
        public async Task WebDownload(string url, string filename)
        {
            using var http = new HttpClient();
            await File.WriteAllBytesAsync(GetDownloadPath(filename), await http.GetByteArrayAsync(url));
        }
        public async Task WriteToDocuments(Stream stream, string filename)
        {
            using var file = File.Create(GetDownloadPath(filename));
            await stream.CopyToAsync(file);
        }
        public void TerminateApp() { }
    }

    public class SilentToast : IToast
    {
        public void ToastForTextShortDuration(string text) { }
        public void ToastForTextLongDuration(string text) { }
        public Task<bool> ShowPopUp(string text, bool isError = false) => Task.FromResult(true);
        public Task<bool> ShowPopUp(string text, string title, string buttonText) => Task.FromResult(true);
    }

    public static class ClientServices
    {
        static bool registered;

        /// <summary>Registers 002's own services and the doubles above, once per test run.</summary>
        public static void Register(string downloadFolder)
        {
            if (registered) return;
            registered = true;
            Device.PlatformServices = DispatchProxy.Create<IPlatformServices, PlainPlatformServices>();
            DependencyService.RegisterSingleton<IPreferencesService>(new MemoryPreferences());
            DependencyService.RegisterSingleton<IPlatformService>(new FixedDevicePlatform(downloadFolder));
            DependencyService.RegisterSingleton<IToast>(new SilentToast());
            DependencyService.RegisterSingleton<ICryptographyService>(new CryptographyService());
            DependencyService.Register<Data.IHttpClientFactory, HttpClientFactory>();
            DependencyService.Register<IWebServiceExceptionFactory, WebServiceExceptionFactory>();
            DependencyService.Register<ISessionService, SessionService>();
            DependencyService.Register<IUserService, UserService>();
            DependencyService.Register<IRegisterService, RegisterService>();
            DependencyService.Register<ICompanyBrowseService, CompanyBrowseService>();
            DependencyService.Register<ICompanyDetailService, CompanyDetailService>();
            DependencyService.Register<IBookmarkService, BookmarkService>();
            DependencyService.Register<IPaymentService, PaymentService>();
            DependencyService.Register<IMicroDBService, MicroDBService>();
            DependencyService.Register<IAdminService, AdminService>();
        }
    }
}
