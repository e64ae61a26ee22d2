using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;

namespace CyvoVik.XForms.Data.Factory
{
    /// <summary>
    /// Wrapper used only to deserialize the Control object from error bodies.
    /// </summary>
    public class ExceptionModel
    {
        public ControlData Control { get; set; }
    }

    /// <summary>
    /// Maps HTTP status codes to typed exceptions carrying the server's Control data.
    /// </summary>
    public class WebServiceExceptionFactory:IWebServiceExceptionFactory
    {
        public async Task CheckExceptionAndThrow(HttpResponseMessage responseMessage)
        {
            // A null result means the status counts as success, so nothing is thrown.
            var exc = await GetException(responseMessage);
            if (exc != null)
                throw exc;
        }

        /// <summary>
        /// Only 200 and unlisted 2xx codes return null; 204 and 208 are treated as errors even
        /// though they are success codes.
        /// </summary>
        public async Task<BaseWebServiceException> GetException(HttpResponseMessage responseMessage)
        {
            switch (responseMessage.StatusCode)
            {
                case HttpStatusCode.OK:            // No hay excepcion
                    return null;
                case HttpStatusCode.NoContent:     // 204
                    return new HttpNoContentException(await GetControlData(responseMessage));
                case (HttpStatusCode)208:// 208
                    return new HttpAlreadyReportedException(await GetControlData(responseMessage));
                case HttpStatusCode.BadRequest:    // 400
                    return new HttpBadRequestException(await GetControlData(responseMessage));
                case HttpStatusCode.Unauthorized:  // 401
                    return new HttpUnauthorizedException(await GetControlData(responseMessage));
                case HttpStatusCode.NotAcceptable:  // 406
                    return new HttpNotAcceptableException(await GetControlData(responseMessage));
                case HttpStatusCode.RequestTimeout: // 408
                    return new HttpRequestTimeoutException(await GetControlData(responseMessage));
                case HttpStatusCode.InternalServerError: // 500
                    return new HttpInternalServerErrorException(await GetControlData(responseMessage));
                case HttpStatusCode.GatewayTimeout: // 504
                    return new HttpGatewayTimeoutException(await GetControlData(responseMessage));
                case HttpStatusCode.MovedPermanently: // 301
                    return new HttpMovedPermanentlyException(await GetControlData(responseMessage));
                default:
                    // Unlisted non-success codes become HttpUnknownException with the raw status;
                    // unlisted success codes return null.
                    return !responseMessage.IsSuccessStatusCode ? new HttpUnknownException(responseMessage.StatusCode, await GetControlData(responseMessage)) : null;
            }
        }

        /// <summary>
        /// El contenido de la respuesta que puede devolver un error debe devolver una estructura con el objeto Control, si no lo devuelve al parsear el
        /// tipo de excepción no sabrá de que tipo es.
        /// Se obtiene mediante un Deserialize, de aquí la creación de la clase ExceptionModel, que no es más que un contendor con el objeto Control
        /// </summary>
        private async Task<ControlData> GetControlData(HttpResponseMessage responseMessage)
        {
            // Reading the body can still throw; only JSON parsing is guarded below.
            var content = await responseMessage.Content.ReadAsStringAsync();

            try
            {
                // Any body that is not JSON with a Control object gives null, so the exception has
                // no message, code or toast.
                return JsonConvert.DeserializeObject<ExceptionModel>(content)?.Control;
            }
            catch
            {
                return null;
            }
        }
    }
}
