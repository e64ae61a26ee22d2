/*
 * Signals a failed password change, carrying the web service's ControlData to the base exception.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;

namespace CyvoVik.XForms.Data.Exceptions
{
    public class ChangePasswordException : BaseWebServiceException
    {
        public ChangePasswordException(ControlData webServiceControlData) : base(webServiceControlData)
        {

        }
    }
}
