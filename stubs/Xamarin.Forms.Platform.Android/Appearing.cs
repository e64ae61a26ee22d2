// Stand-in for what Xamarin.Forms' Android renderers do as pages' views attach to the window and
// leave it: a page that comes to show gets Appearing, one that stops showing gets Disappearing. The
// pages that show are the main page (or the top modal page), a menu page's menu and detail, a
// stack's top page and a tab page's current tab, down from there.
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms.Platform.Android
{
    internal static class PageAppearance
    {
        /// <summary>Sends the app's pages Appearing and Disappearing as what shows changes.</summary>
        public static void Follow(Application application)
        {
            var shown = new List<Page>();
            var queued = false;

            void Changed()
            {
                if (queued)
                    return;
                queued = true;
                Device.BeginInvokeOnMainThread(() =>
                {
                    queued = false;
                    var now = new List<Page>();
                    Collect(application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application.MainPage, now);
                    foreach (var page in shown.Except(now).Reverse())
                        page.SendDisappearing();
                    foreach (var page in now.Except(shown))
                        page.SendAppearing();
                    shown = now;
                });
            }

            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Changed();
            };
            application.DescendantAdded += (s, e) =>
            {
                if (e.Element is MultiPage<Page> tabs)
                    tabs.CurrentPageChanged += (_, __) => Changed();
                if (e.Element is Page)
                    Changed();
            };
            application.DescendantRemoved += (s, e) =>
            {
                if (e.Element is Page)
                    Changed();
            };
            application.ModalPushed += (s, e) => Changed();
            application.ModalPopped += (s, e) => Changed();
        }

        static void Collect(Page page, List<Page> pages)
        {
            if (page == null)
                return;
            pages.Add(page);
            switch (page)
            {
                case FlyoutPage menu:
                    Collect(menu.Flyout, pages);
                    Collect(menu.Detail, pages);
                    break;
                case NavigationPage stack:
                    Collect(stack.CurrentPage, pages);
                    break;
                case MultiPage<Page> tabs:
                    Collect(tabs.CurrentPage, pages);
                    break;
            }
        }
    }
}
