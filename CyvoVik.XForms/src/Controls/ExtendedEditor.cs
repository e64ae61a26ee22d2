/*
 * Behaves as a plain Editor; it adds only an empty constructor.
 */
using Xamarin.Forms;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls
{
    public class ExtendedEditor: Editor
    {
        #region Constructor

        public ExtendedEditor()
        {
        }
        #endregion
    }
}
