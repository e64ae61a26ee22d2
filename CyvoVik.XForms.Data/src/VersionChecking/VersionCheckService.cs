/*
 * Asks the server for a version check by sending the platform OS and app version as query values
 * to a fixed relative path, and returns the deserialized result.
 */
using CyvoVik.XForms.Data.Interfaces.VersionChecking;
using CyvoVik.XForms.Data.Interfaces.VersionChecking.Model;
using System;
using System.Threading.Tasks;
using CyvoVik.XForms.Data;

namespace CyvoVik.XForms.Data.VersionChecking
{
    public class VersionCheckService: BaseService,IVersionCheckService
    {
        const string VersionCheck_URI = "aplicaciones/verificar";
        public async Task<VersionCheckResult> check()
        {
            var urlParameters = new UrlParameters();
            // Services.PlatformService is fetched from the Xamarin DependencyService and created
            // lazily on its first access.
            urlParameters.Add("tipoPlataforma",Services.PlatformService.OS);
            urlParameters.Add("version", Services.PlatformService.AppVersion);

            return await GetAsync<VersionCheckResult>(VersionCheck_URI, urlParameters);
        }
    }
}
