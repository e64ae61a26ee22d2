/*
 * Lets pages receive navigation-in and navigation-out calls tagged Push or Pop; the target
 * parameter defaults to null.
 */
namespace CyvoVik.XForms.Pages.Base
{
    public interface INavigationEventReceiver
    {
        void OnNavigateIn(NavigationSource source);
        void OnNavigateOut(NavigationSource source, INavigationEventReceiver target = null);
    }

    public enum NavigationSource
    {
        Push,
        Pop
    }
}
