/*
 * Wraps an unauthorized HTTP exception as a distinct password-failure type that callers can catch.
 */
namespace CyvoVik.XForms.Data.Exceptions
{
    public class PasswordErrorException : BaseWebServiceException
    {
        #region Constructors

        public PasswordErrorException(HttpUnauthorizedException innerException) : base(innerException)
        {
        }

        #endregion
    }
}
