// Stand-in for SlideOverKit's SlideMenuView (package not served here): a ContentView that slides
// over the page holding it (an IMenuContainerPage, whose SlideMenu it is). No renderer draws it
// here, so showing and hiding is its IsShown state, and the holding page's VisibilityChanged
// hears of each change. In place of the library's page renderer, a menu made while an Application
// runs subscribes to it (once per Application): when a page that holds a menu joins the
// Application's tree (MainPage, a navigation push) or appears, the page's ShowMenuAction and
// HideMenuAction are set to show and hide its menu.
using System;
using Xamarin.Forms;

namespace SlideOverKit
{
    public class SlideMenuView : ContentView
    {
        public static readonly BindableProperty IsFullScreenProperty =
            BindableProperty.Create(nameof(IsFullScreen), typeof(bool), typeof(SlideMenuView), false);

        public static readonly BindableProperty MenuOrientationsProperty =
            BindableProperty.Create(nameof(MenuOrientations), typeof(MenuOrientation), typeof(SlideMenuView), MenuOrientation.TopToBottom);

        public static readonly BindableProperty BackgroundViewColorProperty =
            BindableProperty.Create(nameof(BackgroundViewColor), typeof(Color), typeof(SlideMenuView), Color.Transparent);

        public static readonly BindableProperty AnimationDurationMillisecondProperty =
            BindableProperty.Create(nameof(AnimationDurationMillisecond), typeof(int), typeof(SlideMenuView), 250);

        private static readonly BindablePropertyKey IsShownPropertyKey =
            BindableProperty.CreateReadOnly(nameof(IsShown), typeof(bool), typeof(SlideMenuView), false);

        public static readonly BindableProperty IsShownProperty = IsShownPropertyKey.BindableProperty;

        private static Application watchedApplication;

        /// <summary>The page whose actions show and hide this menu, once they are set.</summary>
        private IMenuContainerPage container;

        public SlideMenuView()
        {
            WatchApplication();
        }

        public bool IsFullScreen
        {
            get { return (bool)GetValue(IsFullScreenProperty); }
            set { SetValue(IsFullScreenProperty, value); }
        }

        public MenuOrientation MenuOrientations
        {
            get { return (MenuOrientation)GetValue(MenuOrientationsProperty); }
            set { SetValue(MenuOrientationsProperty, value); }
        }

        /// <summary>Colour laid over the page behind the menu while it is shown.</summary>
        public Color BackgroundViewColor
        {
            get { return (Color)GetValue(BackgroundViewColorProperty); }
            set { SetValue(BackgroundViewColorProperty, value); }
        }

        public int AnimationDurationMillisecond
        {
            get { return (int)GetValue(AnimationDurationMillisecondProperty); }
            set { SetValue(AnimationDurationMillisecondProperty, value); }
        }

        public bool IsShown
        {
            get { return (bool)GetValue(IsShownProperty); }
        }

        public void HideWithoutAnimations()
        {
            SetShown(false);
        }

        private void SetShown(bool shown)
        {
            if (IsShown == shown)
                return;

            SetValue(IsShownPropertyKey, shown);
            container?.VisibilityChanged?.Invoke(shown);
        }

        private static void WatchApplication()
        {
            var application = Application.Current;
            if (application == null || application == watchedApplication)
                return;

            watchedApplication = application;
            application.DescendantAdded += (sender, e) => Attach(e.Element as IMenuContainerPage);
            application.PageAppearing += (sender, page) => Attach(page as IMenuContainerPage);
        }

        private static void Attach(IMenuContainerPage page)
        {
            if (page?.SlideMenu == null)
                return;

            page.SlideMenu.container = page;
            page.ShowMenuAction = () => page.SlideMenu?.SlideOver(page, true);
            page.HideMenuAction = () => page.SlideMenu?.SlideOver(page, false);
        }

        private void SlideOver(IMenuContainerPage page, bool shown)
        {
            container = page;
            SetShown(shown);
        }
    }
}
