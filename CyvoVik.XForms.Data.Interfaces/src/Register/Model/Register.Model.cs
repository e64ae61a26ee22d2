/*
 * Wraps a registration response with the session user and a success flag.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.User.Model;

namespace CyvoVik.XForms.Data.Interfaces.Register.Model
{
	public class RegisterResult : BaseResult
	{ 
		public SessionDataModel User { get; set; }

        public bool RegisterSucess
        {
            get
            {
                // Success requires Control to be present and Resultado to be exactly 1; a missing
                // Control gives false instead of throwing.
                if (Control == null || Control.Resultado != 1)
                {
                    return false;
                }

                return true;
            }
        }
    }
}
