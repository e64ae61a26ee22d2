/*
 * Defines the exception types raised from web service replies. Each Http*Exception subclass passes
 * the reply's ControlData to HttpException and then sets HttpCode to its own status.
 * HttpUnknownException takes the code from the caller instead. The BaseWebServiceException
 * subclasses either carry ControlData, as SessionErrorException does, or wrap a lower-level HTTP
 * exception, as the browse services do when turning HttpNoContentException into
 * ListEmptyException.
 */
using System.Net;

namespace CyvoVik.XForms.Data.Exceptions
{
	public class HttpNotAcceptableException : HttpException
	{
		#region Constructors

		public HttpNotAcceptableException (Interfaces.Common.Model.ControlData control) : base (control)
		{
			// HttpCode is assigned after the base constructor has run, so code inside the
			// HttpException constructor cannot see this value yet.
			HttpCode = HttpStatusCode.NotAcceptable;
		}

		#endregion
	}

	public class HttpRequestTimeoutException : HttpException
	{
		#region Constructors

		public HttpRequestTimeoutException (Interfaces.Common.Model.ControlData control) : base (control)
		{
			HttpCode = HttpStatusCode.RequestTimeout;
		}

		#endregion
	}

	public class HttpInternalServerErrorException : HttpException
	{
		#region Constructors

		public HttpInternalServerErrorException (Interfaces.Common.Model.ControlData control) : base (control)
		{
			HttpCode = HttpStatusCode.InternalServerError;
		}

		#endregion
	}

	public class HttpGatewayTimeoutException : HttpException
	{
		#region Constructors

		public HttpGatewayTimeoutException (Interfaces.Common.Model.ControlData control) : base (control)
		{
			HttpCode = HttpStatusCode.GatewayTimeout;
		}

		#endregion
	}

	public class HttpMovedPermanentlyException : HttpException
	{
		#region Constructors

		public HttpMovedPermanentlyException (Interfaces.Common.Model.ControlData control) : base (control)
		{
			HttpCode = HttpStatusCode.MovedPermanently;
		}

		#endregion
	}

    public class HttpUnknownException : HttpException
    {
        #region Constructors

        /// <summary>
        /// The status code comes from the caller, so this one type can represent any code that has
        /// no dedicated subclass here.
        /// </summary>
        public HttpUnknownException(HttpStatusCode code, Interfaces.Common.Model.ControlData control) : base(control)
        {
            HttpCode = code;
        }

        #endregion
    }

    public class SessionErrorException : BaseWebServiceException
    {
        #region Constructors

        public SessionErrorException(Interfaces.Common.Model.ControlData webServiceControlData) : base(webServiceControlData)
        {
        }

        #endregion
    }

    public class ListEmptyException : BaseWebServiceException
    {
        #region Constructors

        public ListEmptyException(HttpNoContentException innerException) : base(innerException)
        {
        } 

        #endregion
    }

    public class InvalidSessionException : BaseWebServiceException
    {
        #region Constructors

        /// <summary>
        /// This takes the same inner type as PasswordErrorException; only the distinct wrapper type
        /// lets a catch block tell the two cases apart.
        /// </summary>
        public InvalidSessionException(HttpUnauthorizedException innerException) : base(innerException)
        {
        }

        #endregion
    }
}
