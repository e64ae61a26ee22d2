// Stand-in for the part of Xamarin.Forms' Android platform that shows the app's pages. Each page and
// view that has a renderer (one the app registers with ExportRenderer, or the platform's own, such as
// a WebView's WebViewRenderer) gets one when it joins the pages of the app, as Android creates it for
// the view on screen; nothing is drawn. Platform.GetRenderer gives the renderer an element was given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Platform
    {
        /// <summary>The renderer the platform gave this page or view (null while it has none).</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            Shown.Renderer(element);
    }

    internal static class Shown
    {
        /// <summary>The elements already shown, with their renderer if they have one.</summary>
        private static readonly ConditionalWeakTable<Element, object> shown = new ConditionalWeakTable<Element, object>();

        public static void Follow(Application application)
        {
            application.PropertyChanged += (sender, e) =>
            {
                var page = application.MainPage;
                if (e.PropertyName != nameof(Application.MainPage) || page == null)
                    return;
                foreach (var element in Tree(page))
                    Show(element);
                // Raised for each element of a subtree that joins the page.
                page.DescendantAdded += (parent, added) => Show(added.Element);
            };
        }

        public static IVisualElementRenderer Renderer(Element element) =>
            shown.TryGetValue(element, out var renderer) ? renderer as IVisualElementRenderer : null;

        private static IEnumerable<Element> Tree(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Tree));

        private static void Show(Element element)
        {
            if (shown.TryGetValue(element, out _))
                return;
            shown.Add(element, element is VisualElement visual ? Render(visual) : null);
        }

        /// <summary>The renderer the app registers for the view or page (or a base of it), given it.</summary>
        private static object Render(VisualElement view)
        {
            var type = Registrar.Registered.GetHandlerType(view.GetType());
            var setElement = type?.GetMethod("SetElement", new[] { typeof(VisualElement) });
            if (setElement == null)
                return null;
            try
            {
                var withContext = type.GetConstructor(new[] { typeof(Context) });
                var renderer = withContext != null ? withContext.Invoke(new object[] { Forms.Context }) : Activator.CreateInstance(type);
                setElement.Invoke(renderer, new object[] { view });
                return renderer;
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
