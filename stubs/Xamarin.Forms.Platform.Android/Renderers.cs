// Stand-in for Xamarin.Forms' Android renderers: the base classes that the app head's renderers
// derive from. A renderer is an Android view group that is given its Forms element (SetElement),
// raises OnElementChanged and follows the element's property changes; ViewRenderer holds the
// native control as its child. Nothing is drawn: the stand-in platform renders no page.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement)
        {
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
        {
            if (color.IsDefault)
                return global::Android.Graphics.Color.Transparent;
            int Byte(double c) => (int)Math.Round(Math.Max(0, Math.Min(1, c)) * 255);
            return new global::Android.Graphics.Color(Byte(color.R), Byte(color.G), Byte(color.B), Byte(color.A));
        }
    }

    public class FormsEditText : EditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    /// <summary>What the platform gives a page or view: the Android view that shows its element.</summary>
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
    }

    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context ?? Forms.Context) { }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        /// <summary>
        /// Unlike Xamarin.Forms, whose renderer also raises a public ElementChanged event when it
        /// is given an element, this stub only calls the virtual OnElementChanged.
        /// </summary>
        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
            if (Element != null)
                Element.PropertyChanged += OnElementPropertyChanged;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer() : base(null) { }

        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null && Control != control)
                RemoveAllViews();
            Control = control;
            if (IndexOfChild(control) < 0)
                AddView(control);
        }
    }

    /// <summary>An entry's or editor's native control: an edit text holding its text.</summary>
    public abstract class InputViewRenderer<TInput> : ViewRenderer<TInput, FormsEditText> where TInput : InputView
    {
        protected InputViewRenderer() { }

        protected InputViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<TInput> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
                SetNativeControl(new FormsEditText(Context));
            Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == InputView.TextProperty.PropertyName && Control != null)
                Control.Text = Element.Text;
        }
    }

    public class EntryRenderer : InputViewRenderer<Entry>
    {
        public EntryRenderer() { }

        public EntryRenderer(Context context) : base(context) { }
    }

    public class EditorRenderer : InputViewRenderer<Editor>
    {
        public EditorRenderer() { }

        public EditorRenderer(Context context) : base(context) { }
    }

    /// <summary>A scroll view: a view group whose first child holds the content.</summary>
    public class ScrollViewRenderer : ViewGroup, IVisualElementRenderer
    {
        public ScrollViewRenderer() : base(Forms.Context) { }

        public ScrollViewRenderer(Context context) : base(context) { }

        public VisualElement Element { get; private set; }

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = element;
            if (element != null && ChildCount == 0)
                AddView(new ViewGroup(Context));
            OnElementChanged(new VisualElementChangedEventArgs(old, element));
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer() : base(null) { }

        public PageRenderer(Context context) : base(context) { }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>
    /// A navigation page: when given its page it adds the navigation bar of
    /// FormsAppCompatActivity.ToolbarResource (if the app set one) as its child.
    /// </summary>
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && ChildCount == 0 && FormsAppCompatActivity.ToolbarResource != 0)
                ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(FormsAppCompatActivity.ToolbarResource, this);
        }
    }
}
