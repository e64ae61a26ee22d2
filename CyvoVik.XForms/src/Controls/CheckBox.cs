/*
 * Despite its name, behaves as a plain Switch with an empty constructor.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls{
    public class CheckBox: Switch{

        #region Constructor

        public CheckBox()
        {
        }
        #endregion
    }
}
