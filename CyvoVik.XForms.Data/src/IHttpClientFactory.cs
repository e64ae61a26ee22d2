/*
 * Contract for obtaining a default HttpClient instance.
 */
using System.Net.Http;

namespace CyvoVik.XForms.Data
{
    public interface IHttpClientFactory
    {
        HttpClient Default();
    }
}
