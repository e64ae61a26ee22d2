/*
 * Exception types for HTTP failures, each passing the server's Control data, which may be null, to
 * BaseWebServiceException. Callers can catch a subtype or read HttpCode.
 */
using System.Net;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Platform;

namespace CyvoVik.XForms.Data.Exceptions
{
    /// <summary>
    /// Each subclass sets HttpCode in its constructor to the status it stands for; the status is
    /// not read from the response.
    /// </summary>
    public abstract class HttpException : BaseWebServiceException
    {
        protected HttpException(ControlData control) : base(control)
        {

        }

        /// <summary>
        /// The setter is protected, so outside code can read HttpCode but not change it.
        /// </summary>
        public HttpStatusCode HttpCode { get; protected set; }
    }

    public class HttpNoContentException : HttpException
    {
        public HttpNoContentException(ControlData control) : base(control)
        {
            // 204 is a success code, yet the factory raises this exception for it.
            HttpCode = HttpStatusCode.NoContent;
        }
    }

    public class HttpAlreadyReportedException : HttpException
    {
        public HttpAlreadyReportedException(ControlData control) : base(control)
        {
            // 208 is cast from its number, the same value the factory's case label uses.
            HttpCode = (HttpStatusCode)208;
        }
    }

    public class HttpBadRequestException : HttpException
    {
        public HttpBadRequestException(ControlData control) : base(control)
        {
            HttpCode = HttpStatusCode.BadRequest;
        }
    }

   

    public class HttpUnauthorizedException : HttpException
    {
        public HttpUnauthorizedException(ControlData control) : base(control)
        {
            HttpCode = HttpStatusCode.Unauthorized;
        }
    }
}
