using System;
using System.Collections.Generic;
using System.Linq;
using CyvoVik.XForms.Droid.Popups;
using Xamarin.Forms;
using xf.popups;
using Xunit;

namespace CyvoVik.XForms.Tests
{
    /// <summary>
    /// What a user does on the screen, on the app's main thread: find what shows, tap, type, wait.
    /// </summary>
    public class Ui
    {
        readonly AppHost app;

        public Ui(AppHost app) => this.app = app;

        /// <summary>Runs on the main thread and hands back what the function gives.</summary>
        public T OnMain<T>(Func<T> read)
        {
            T value = default;
            app.Device.RunOnMainSync(() => value = read());
            return value;
        }

        public void OnMain(Action action) => app.Device.RunOnMainSync(action);

        /// <summary>The page that shows, once it is of this type.</summary>
        public T WaitForPage<T>() where T : Page
        {
            T page = null;
            Assert.True(app.Device.WaitUntil(() => (page = Launcher.Screen.Shown(Application.Current.MainPage) as T) != null),
                $"{typeof(T).Name} never showed; the screen is:\n{OnMain(Launcher.Screen.Describe)}");
            return page;
        }

        /// <summary>The topmost popup, once one of this type shows.</summary>
        public T WaitForPopup<T>() where T : PopupBase
        {
            T popup = null;
            Assert.True(app.Device.WaitUntil(() => (popup = PopupHost.Shown.OfType<T>().LastOrDefault()) != null),
                $"{typeof(T).Name} never showed; the screen is:\n{OnMain(Launcher.Screen.Describe)}");
            return popup;
        }

        public void WaitUntil(Func<bool> condition, string what) =>
            Assert.True(app.Device.WaitUntil(condition), $"{what}; the screen is:\n{OnMain(Launcher.Screen.Describe)}");

        public void Tap(Button button) => OnMain(() => button.SendClicked());

        /// <summary>Taps a view the way its tap gestures hear it.</summary>
        public void Tap(View view) => OnMain(() =>
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                tap.SendTapped(view);
        });

        public void Type(InputView entry, string text) => OnMain(() => entry.Text = text);

        /// <summary>Every element under this one, in the order of the visual tree.</summary>
        public static IEnumerable<Element> All(Element root)
        {
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                yield return child;
                foreach (var below in All(child))
                    yield return below;
            }
        }
    }
}
