// Test helper: the least of a Xamarin.Forms platform that plain .NET needs to build pages, until
// the headless platform services of the Android stand-in (stubs/) take its place. Work runs inline
// on the calling thread, RuntimePlatform is Android (the app's only head), and the system resources
// are empty. Also registers 001's LocalizationService with the invariant culture as ILocalize.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CyvoVik.XForms.Tests.App
{
    public class TestPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => action();
        public Assembly[] GetAssemblies() => new Assembly[0];
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
    }

    public class EmptySystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public class InvariantLocalize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo() => CultureInfo.InvariantCulture;
    }

    public static class TestPlatform
    {
        /// <summary>Sets the platform and registers the services that App and its pages ask for.</summary>
        public static void Start()
        {
            Device.PlatformServices = new TestPlatformServices();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new EmptySystemResources());
            DependencyService.RegisterSingleton<ILocalize>(new InvariantLocalize());
            DependencyService.Register<ILocalizationService, Localization.LocalizationService>();
        }
    }
}
