/*
 * Defines the abstract base for exceptions built from a web-service ControlData block, exposing
 * its return code and optional toast text. Also defines ContactCannotBeUpdatedException, which
 * derives from ContactException instead.
 */
using System;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Platform;

namespace CyvoVik.XForms.Data.Exceptions
{
    public abstract class BaseWebServiceException : Exception
    {
        /// <summary>
        /// Rewraps another web-service exception, taking its Control and using that Control's
        /// Des_Retorno as the message; innerException must not be null.
        /// </summary>
        protected BaseWebServiceException(BaseWebServiceException innerException) : base(innerException.Control?.Des_Retorno, innerException)
        {
            Control = innerException.Control;
        }

        protected BaseWebServiceException(ControlData control):base(control?.Des_Retorno)
        {
            Control = control;
        }

        public int? Code => Control?.Cod_Retorno;

        protected ControlData Control { get; private set; }

        /// <summary>
        /// False both when Control is null and when its Toast is null or empty.
        /// </summary>
        public bool HasToast => !string.IsNullOrEmpty(Control?.Toast);

        public string ToastMessage => Control?.Toast;
    }



    public class ContactCannotBeUpdatedException : ContactException
    {
        public ContactCannotBeUpdatedException()
        {
        }

        public ContactCannotBeUpdatedException(string message) : base(message)
        {
        }

        public ContactCannotBeUpdatedException(string message, Exception inner) : base(message, inner)
        {
        }

    }
}
