/*
 * Declares a page whose AwaitClosed returns a Task that callers can await; when that task
 * completes depends on each implementing page.
 */
using System.Threading.Tasks;

using Xamarin.Forms;

using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Markup;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.ViewModels.Login;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.Utils;

namespace CyvoVik.XForms.Pages.Login {
    public interface IAwaitablePage {
        Task AwaitClosed();
    }
}
