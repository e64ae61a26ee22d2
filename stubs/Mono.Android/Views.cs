// Stand-in for Mono.Android's Android.Views (+ .InputMethods): headless views that keep the state
// code sets on them (ids, children, enabled, padding, background), the window (a 1080x1920 portrait
// display), the input method manager (no keyboard to hide) and a layout inflater that builds the
// views of the app's packaged layout files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        CenterVertical = 16
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        private static int lastGeneratedId;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources => Context?.Resources ?? Resources.Instance;

        public virtual int Id { get; set; } = NoId;

        public bool Enabled { get; set; } = true;

        public bool HorizontalScrollBarEnabled { get; set; } = true;

        public bool VerticalScrollBarEnabled { get; set; } = true;

        internal Drawable Background { get; private set; }

        public IBinder WindowToken { get; } = new Binder();

        internal ViewGroup ParentGroup { get; set; }

        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref lastGeneratedId);

        /// <summary>Nothing is drawn on a headless screen.</summary>
        public void SetBackgroundColor(Android.Graphics.Color color) { }

        public void SetBackgroundResource(int resid)
        {
            Background = Resources.GetDrawable(resid);
        }

        public void SetPadding(int left, int top, int right, int bottom) { }

        public void Invalidate() { }

        /// <summary>Calls the view's click listener: the app sets none, so there is none to call.</summary>
        public bool CallOnClick() => false;

        public View FindViewById(int id) => FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;

        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        public virtual void AddView(View child)
        {
            children.Add(child);
            child.ParentGroup = this;
            OnViewAdded(child);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in children)
                child.ParentGroup = null;
            children.Clear();
        }

        public virtual void OnViewAdded(View child) { }

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }

        internal override View FindViewTraversal(int id) =>
            base.FindViewTraversal(id) ?? children.Select(c => c.FindViewTraversal(id)).FirstOrDefault(v => v != null);

        public class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View parent, View child)
            {
                Parent = parent;
                Child = child;
            }

            public View Parent { get; }
            public View Child { get; }
        }
    }

    public interface IWindowManager : Android.Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    /// <summary>The device's display, held upright.</summary>
    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
    }

    /// <summary>
    /// Builds the views of a packaged layout: each element names a view class (android.widget.X,
    /// android.view.X or a full class name, matched without regard to case) that is made with the
    /// context; android:id and android:text are applied, children are added to their group.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Context context;

        public LayoutInflater(Context context)
        {
            this.context = context;
        }

        public View Inflate(int resource, ViewGroup root)
        {
            var view = Build(context.Resources.GetLayout(resource).Root);
            if (root == null)
                return view;
            root.AddView(view);
            return root;
        }

        private View Build(XElement element)
        {
            string name = element.Name.LocalName;
            var candidates = name.Contains(".") ? new[] { name } : new[] { "Android.Widget." + name, "Android.Views." + name };
            var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && candidates.Any(c => string.Equals(c, t.FullName, StringComparison.OrdinalIgnoreCase)));
            if (type == null)
                throw new InvalidOperationException("Binary XML: no view class " + name);
            var view = (View)Activator.CreateInstance(type, context);

            string id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
                view.Id = Device.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            string text = (string)element.Attribute(AndroidNs + "text");
            if (text != null && view is Android.Widget.TextView textView)
                textView.Text = text;
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Build(child));
            return view;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6
    }

    public enum HideSoftInputFlags
    {
        None = 0
    }

    /// <summary>A headless device shows no soft keyboard, so there is none to hide.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}
