/*
 * Behaves as a plain Button; it adds only an empty constructor.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls {
    public class GenericButton: Button
    {
        #region Constructor

        public GenericButton()
        {
        }
        #endregion
    }
}
