/*
 * Declares a parameterless back-navigation delegate and a single-string URL delegate.
 */
namespace CyvoVik.XForms.Pages.Utils {
    public delegate void NavigateBackDelegate();
    public delegate void UrlChangingDelegate(string url);
}
