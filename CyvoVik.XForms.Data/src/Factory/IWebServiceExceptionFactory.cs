/*
 * Defines how an HTTP response becomes a web-service exception, either by returning that exception
 * or by checking the response and throwing it.
 */
using CyvoVik.XForms.Data.Exceptions;
using System.Net.Http;
using System.Threading.Tasks;

namespace CyvoVik.XForms.Data.Factory
{
    public interface IWebServiceExceptionFactory
    {
        Task<BaseWebServiceException> GetException(HttpResponseMessage responseMessage);
        Task CheckExceptionAndThrow(HttpResponseMessage responseMessage);
    }
}
