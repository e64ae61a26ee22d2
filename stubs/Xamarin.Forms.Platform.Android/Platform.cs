// Stand-in for what Xamarin.Forms' Android platform does with the app's pages once the activity has
// loaded the application (nothing is drawn):
// - the pages that show get Appearing and the pages that stop showing get Disappearing, after each
//   change of the main page, a push or pop, a modal push or pop, a new detail or tab. What shows is
//   the top modal page, else the main page and down through a flyout page's detail and a navigation
//   or tabbed page's current page;
// - each element of the application's tree gets the renderer the app head exports for its type
//   (ExportRenderer), made with the activity as its context and given its element; the renderer is
//   disposed when its element leaves the tree.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        void SetElement(VisualElement element);
    }

    internal sealed class Platform
    {
        private readonly Application application;
        private readonly Handler main = new Handler(Looper.MainLooper);
        private readonly HashSet<Element> joined = new HashSet<Element>();
        private readonly Dictionary<Element, IVisualElementRenderer> renderers = new Dictionary<Element, IVisualElementRenderer>();
        private List<Page> shown = new List<Page>();
        private Page mainPage;
        private bool refreshPosted;

        public Platform(Application application)
        {
            this.application = application;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage))
                    return;
                if (mainPage != null)
                    Leave(mainPage);
                mainPage = application.MainPage;
                if (mainPage != null)
                    Join(mainPage);
            };
            application.DescendantAdded += (sender, e) => OnMain(() => Add(e.Element));
            application.DescendantRemoved += (sender, e) => OnMain(() => Remove(e.Element));
            application.ModalPushed += (sender, e) => Join(e.Modal);
            application.ModalPopped += (sender, e) => Leave(e.Modal);
        }

        /// <summary>A change the app makes to its tree off the main thread is taken up on the main thread, in order.</summary>
        private void OnMain(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                main.Post(action);
        }

        private void Join(Element root)
        {
            Add(root);
            foreach (var element in Descendants(root))
                Add(element);
        }

        private void Leave(Element root)
        {
            foreach (var element in Descendants(root).Reverse())
                Remove(element);
            Remove(root);
        }

        private static IEnumerable<Element> Descendants(Element root)
        {
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                yield return child;
                foreach (var below in Descendants(child))
                    yield return below;
            }
        }

        private void Add(Element element)
        {
            if (!joined.Add(element))
                return;
            if (element is MultiPage<Page> tabs)
                tabs.CurrentPageChanged += OnCurrentPageChanged;
            var type = element is VisualElement ? Registrar.Registered.GetHandlerTypeForObject(element) : null;
            if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
            {
                var withContext = type.GetConstructor(new[] { typeof(global::Android.Content.Context) });
                var renderer = (IVisualElementRenderer)(withContext != null
                    ? withContext.Invoke(new object[] { Forms.Context })
                    : Activator.CreateInstance(type));
                renderers[element] = renderer;
                renderer.SetElement((VisualElement)element);
            }
            PostRefresh();
        }

        private void Remove(Element element)
        {
            if (!joined.Remove(element))
                return;
            if (element is MultiPage<Page> tabs)
                tabs.CurrentPageChanged -= OnCurrentPageChanged;
            if (renderers.TryGetValue(element, out var renderer))
            {
                renderers.Remove(element);
                renderer.Dispose();
            }
            PostRefresh();
        }

        private void OnCurrentPageChanged(object sender, EventArgs e) => PostRefresh();

        private void PostRefresh()
        {
            if (refreshPosted)
                return;
            refreshPosted = true;
            main.Post(Refresh);
        }

        /// <summary>Disappearing to the pages that no longer show (innermost first), Appearing to those that now show.</summary>
        private void Refresh()
        {
            refreshPosted = false;
            var now = new List<Page>();
            var page = application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application.MainPage;
            while (page != null)
            {
                now.Add(page);
                page = page is MasterDetailPage flyout ? flyout.Detail : (page as IPageContainer<Page>)?.CurrentPage;
            }
            foreach (var gone in shown.Where(p => !now.Contains(p)).Reverse().ToList())
                gone.SendDisappearing();
            foreach (var come in now.Where(p => !shown.Contains(p)).ToList())
                come.SendAppearing();
            shown = now;
        }
    }
}
