/*
 * Provides an abstract base for calls to a JSON web API. The GetAsync, DeleteAsync, PostAsync and
 * PutAsync helpers build a URL from BASE_URL and a pattern, send the request through the shared
 * client factory and pass the response to ProcessResult. ProcessResult checks the response for
 * errors. When the server answers unauthorized and session data exists, it relogs and resends the
 * request once, and it shows toasts for some errors. GetResult then deserializes the body and
 * shows any toast found in a Control property. The static event and the static message
 * configuration are shared by every subclass.
 */
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CyvoVik.XForms.Data
{
    /// <summary>
    /// Holds two string keys; SetGenericMenssageConfiguration stores an instance in a static field
    /// shared by all BaseService subclasses.
    /// </summary>
    public class GenericMessagesConfiguration
    {
        public string InternalServerErrorKey { get; set; }
        public string RelogKey { get; set; }
    }

    public abstract class BaseService
    {
        const string DECODE_KEY = "DECODE_KEY_PLACEHOLDER";

        /// <summary>
        /// Sets the generic menssage configuration.
        /// </summary>
        /// <param name="cfg">The CFG.</param>
        private static GenericMessagesConfiguration sGenericMessageConfiguration;
        public static void SetGenericMenssageConfiguration(GenericMessagesConfiguration cfg)
        {
            sGenericMessageConfiguration = cfg;
        }
        /// <summary>
        /// Read from the environment on every access, so a changed variable affects the next
        /// request; the fixed address is used only when the variable is unset.
        /// </summary>
        protected static string BASE_URL => Environment.GetEnvironmentVariable("CYVOVIK_API_URL") ?? "https://api.service.example/api/app/v1/";

        const int MAX_ATTEMPS = 5;
        const string WEBSERVICE_RESPONSE_ENCODING = "windows-1252";
        /// <summary>
        /// The token is nullable, so when it is null the client overload without a token is called
        /// rather than passing a default token.
        /// </summary>
        protected async Task<TResult> GetAsync<TResult>(string urlPattern, UrlParameters parameters = null, CancellationToken? cancellationToken = null)
        {
            var url = PrepareUrl(urlPattern, parameters);
            var httpClient = Services.HttpClientFactory.Default();
            HttpResponseMessage response = cancellationToken == null ? await httpClient.GetAsync(url) : await httpClient.GetAsync(url, (CancellationToken) cancellationToken);
            TResult result = await ProcessResult<TResult>(response, urlPattern, parameters);
            return result;
        }

        const string SESSION_PARAMETER_NAME = "s";



        /// <summary>
        /// Unlike GetAsync, this skips ProcessResult: any exception from the check raises
        /// SessionErrorEvent and is rethrown, with no relog, no toast and no toast lookup on the
        /// result.
        /// </summary>
        protected async Task<TResult> GetAsyncWithSessionErrorRaising<TResult>(string urlPattern, UrlParameters parameters = null, CancellationToken? cancellationToken = null)
        {
            var url = PrepareUrl(urlPattern, parameters);
            var httpClient = Services.HttpClientFactory.Default();
            HttpResponseMessage response = cancellationToken == null ? await httpClient.GetAsync(url) : await httpClient.GetAsync(url, (CancellationToken)cancellationToken);
            try
            {
                // Catching everything here means even errors unrelated to the session raise the
                // event before propagating.
                await Services.WebServiceExceptionFactory.CheckExceptionAndThrow(response);
            }
            catch
            {
                RaiseSessionErrorEvent();
                throw;
            }
            return JsonConvert.DeserializeObject<TResult>(await response.Content.ReadAsStringAsync());
        }
        public static event EventHandler SessionErrorEvent;
        private static void RaiseSessionErrorEvent()
        {
            // The sender is the type object rather than an instance, since the event and raiser
            // are static and shared across all services.
            SessionErrorEvent?.Invoke(typeof(BaseService), EventArgs.Empty);
        }


        protected async Task<TResult> DeleteAsync<TResult>(string urlPattern, UrlParameters parameters, CancellationToken? cancellationToken = null)
        {
            string url = PrepareUrl(urlPattern, parameters);
            var httpClient = Services.HttpClientFactory.Default();
            HttpResponseMessage response = cancellationToken == null ? await httpClient.DeleteAsync(url) : await httpClient.DeleteAsync(url, (CancellationToken)cancellationToken);
            TResult result = await ProcessResult<TResult>(response, urlPattern, parameters);
            return result;
        }

        /// <summary>
        /// Parameters go into a form-encoded body, not the URL, yet are still passed to
        /// ProcessResult so that a retry after relog can rebuild the same body.
        /// </summary>
        protected async Task<TResult> PostAsync<TResult>(string urlPattern, UrlParameters parameters, CancellationToken? cancellationToken = null)
        {
            var url = PrepareUrl(urlPattern, null);
            var httpClient = Services.HttpClientFactory.Default();
            var httpContent = new FormUrlEncodedContent(parameters);
            HttpResponseMessage response = cancellationToken == null ? await httpClient.PostAsync(url, httpContent) : await httpClient.PostAsync(url, httpContent, (CancellationToken)cancellationToken);
            TResult result = await ProcessResult<TResult>(response, urlPattern, parameters);
            return result;
        }

        protected async Task<TResult> PutAsync<TResult>(string urlPattern, UrlParameters parameters, CancellationToken? cancellationToken = null)
        {
            var url = PrepareUrl(urlPattern, null);
            var httpClient = Services.HttpClientFactory.Default();
            var httpContent = new FormUrlEncodedContent(parameters);
            HttpResponseMessage response = cancellationToken == null ? await httpClient.PutAsync(url, httpContent) : await httpClient.PutAsync(url, httpContent, (CancellationToken)cancellationToken);
            TResult result = await ProcessResult<TResult>(response, urlPattern, parameters);
            return result;
        }

        /// <summary>
        /// Example: pattern "items" with {q:"a b", x:null} gives BASE_URL + "items?q=a%20b"; null
        /// values are dropped, values are escaped but keys are not, and null or empty parameters
        /// yield no "?".
        /// </summary>
        private string PrepareUrl(string urlPattern, UrlParameters parameters)
        {
            var hasParameters = parameters != null && parameters.Count > 0;
            var url = $"{BASE_URL}{urlPattern}";
            if (hasParameters)
            {
                return url + "?" + string.Join("&", parameters.Where(x => x.Value != null).Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value)));
            }
            else
            {
                return url;
            }
        }

        private string GetEncodedInUnicodeString(byte[] responseBytes)
        {
            byte[] asciiBytes = Encoding.Convert(Encoding.GetEncoding(WEBSERVICE_RESPONSE_ENCODING),
                Encoding.Unicode, responseBytes);
            string asciiString = Encoding.Unicode.GetString(asciiBytes, 0, asciiBytes.Length);
            return asciiString;
        }

        /// <summary>
        /// Tries to Triple-DES decode the value with the class key and read the bytes as UTF-8;
        /// null or empty input, or any decoding failure, returns the input unchanged.
        /// </summary>
        protected static string DecodeField(string value)
        {
            string result = value;
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    var output = Services.CryptographyService.DecodeTripleDES(value, DECODE_KEY);
                    result = Encoding.UTF8.GetString(output, 0, output.Length);
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Looks up a property named Control on the static type TResult, not the runtime type, so a
        /// Control property declared only on a derived result type is not found.
        /// </summary>
        private async Task ShowToastIfNecessary<TResult>(TResult result)
        {
            PropertyInfo propertyInfo = typeof(TResult).GetRuntimeProperty("Control");
            if (propertyInfo != null)
            {
                ControlData control = propertyInfo.GetValue(result) as ControlData;
                if (control != null && !string.IsNullOrEmpty(control.Toast))
                {
                    await Services.Toast.ShowPopUp(control.Toast, false);
                }
            }
        }

        /// <summary>
        /// Order of outcomes: success falls through to GetResult; unauthorized triggers one relog
        /// and resend; other web-service errors either show a toast and still deserialize, or are
        /// rethrown; anything else shows its message as a toast and is rethrown.
        /// </summary>
        protected virtual async Task<TResult> ProcessResult<TResult>(HttpResponseMessage response, string urlPattern, UrlParameters parameters = null)
        {
            try
            {
                await Services.WebServiceExceptionFactory.CheckExceptionAndThrow(response);
            }
            catch (HttpUnauthorizedException)
            {
                // Without session data there is nothing to relog, so the unauthorized exception is
                // rethrown as is.
                if (Services.SessionService.SessionData != null)
                {
                    try
                    {
                        await Services.SessionService.Relog_Session();
                    }
                    catch
                    {
                        // Any relog failure is replaced by a SessionErrorException carrying
                        // Resultado -1 and an internal-server-error code.
                        throw new SessionErrorException(new ControlData { Des_Retorno = "No se ha podido recuperar la sesion.", Resultado = -1, Cod_Retorno = (int)System.Net.HttpStatusCode.InternalServerError });
                    }
                    try
                    {
                        var httpClient = Services.HttpClientFactory.Default();
                        if (parameters != null)
                            if ((Services.SessionService?.Session) != null)
                            {
                                // Removing before adding leaves exactly one "s" entry holding the
                                // fresh session. When parameters is null, the request is resent
                                // without a session value.
                                parameters.Remove("s");
                                parameters.Add("s", $"{Services.SessionService.Session}");
                            }
                        // Reuses the original method, falling back to GET. Example: a GET to
                        // "items" with {id:3, s:old} is resent as "items?id=3&s=new"; a POST or
                        // PUT gets a bare URL and a form body.
                        var method = response.RequestMessage?.Method ?? HttpMethod.Get;
                        var sendsForm = method == HttpMethod.Post || method == HttpMethod.Put;
                        var url = PrepareUrl(urlPattern, sendsForm ? null : parameters);
                        var request = new HttpRequestMessage(method, url);
                        if (sendsForm && parameters != null)
                            request.Content = new FormUrlEncodedContent(parameters);
                        response = await httpClient.SendAsync(request);
                        // Exceptions thrown from inside this catch block are not handled by the
                        // sibling catch clauses below, so a failed resend propagates without any
                        // toast.
                        await Services.WebServiceExceptionFactory.CheckExceptionAndThrow(response);

                    }
                    catch
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                }

            }
            catch (BaseWebServiceException baseWebServiceException)
            {
                // Bad-request errors count as whitelisted and are always rethrown. Errors that are
                // not whitelisted but have a toast message are shown and swallowed, and the
                // response body is then still deserialized.
                if ((!IsInWhiteList(baseWebServiceException)) && baseWebServiceException.HasToast)
                {
                    await Services.Toast.ShowPopUp(baseWebServiceException.ToastMessage, true);
                }
                else
                    throw;
            }
            catch (Exception ex)
            {
                // Unexpected errors are shown to the user before they propagate to the caller.
                await Services.Toast.ShowPopUp(ex.Message, true);
                throw;
            }
            TResult result = await GetResult<TResult>(response);
            return result;
        }

        private bool IsInWhiteList(BaseWebServiceException baseWebServiceException)
        {
            if (baseWebServiceException is HttpBadRequestException)
                return true;
            else return false;
        }

        /// <summary>
        /// Any failure while deserializing or showing the toast is swallowed. The method then
        /// returns the value assigned so far: default(TResult) if deserialization failed, or the
        /// deserialized result if only the toast failed.
        /// </summary>
        protected async Task<TResult> GetResult<TResult>(HttpResponseMessage response)
        {
            string responseAsString = await response.Content.ReadAsStringAsync();

            TResult result = default(TResult);
            try
            {
                result = JsonConvert.DeserializeObject<TResult>(responseAsString);
                await ShowToastIfNecessary<TResult>(result);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// The url is handed to the platform service unchanged, without BASE_URL, parameters or
        /// result processing.
        /// </summary>
        protected async Task DownloadFile(string url, string filename)
        {
            await Services.PlatformService.WebDownload(url, filename);
        }
    }
}
