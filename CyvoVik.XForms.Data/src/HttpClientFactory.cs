/*
 * Hands out one lazily created HttpClient held in a static field shared by every factory, with
 * redirects off so 3xx responses reach callers.
 */
using System.Net.Http;

namespace CyvoVik.XForms.Data
{
    public class HttpClientFactory : IHttpClientFactory
    {
        private static HttpClient httpClient;
        public HttpClientFactory()
        {
        }

        public HttpClient Default()
        {
            if (httpClient == null)
            {
                httpClient = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            }
            return httpClient;
        }
    }
}
