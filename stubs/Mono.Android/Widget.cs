// Stand-in for Mono.Android's Android.Widget: headless widgets that keep their text, checked
// state and children and raise their events (CheckedChange, EditorAction); Toast prints
// "[toast] <text>" on standard output.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Context and duration are ignored in this stub; Android shows the text on screen for the
        /// chosen length.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Console.WriteLine("[toast] " + text);
    }

    public class TextView : View
    {
        private string text = "";

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => text;
            set => text = value ?? "";
        }

        public Java.Lang.ICharSequence TextFormatted { get; private set; }

        public GravityFlags Gravity { get; set; }
        public ImeAction ImeOptions { get; set; }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public bool ShowSoftInputOnFocus { get; set; } = true;
        public IMovementMethod MovementMethod { get; set; }

        /// <summary>
        /// No code here raises this event, whereas Android raises it when the keyboard's action key
        /// is used.
        /// </summary>
        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>
        /// The buffer type is ignored here; Android uses it to choose how the text is stored.
        /// </summary>
        public void SetText(Java.Lang.ICharSequence text, BufferType type)
        {
            TextFormatted = text;
            Text = text?.ToString();
        }

        // Only the look; nothing is drawn on a headless screen.
        public void SetTypeface(Typeface tf, TypefaceStyle style) { }
        public void SetTextColor(Color color) { }
        public void SetLinkTextColor(Color color) { }
        public void SetTextSize(ComplexUnitType unit, float size) { }
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetCursorVisible(bool visible) { }
        public void SetMinWidth(int minPixels) { }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(ImeAction actionId)
            {
                ActionId = actionId;
            }

            public ImeAction ActionId { get; }
            public bool Handled { get; set; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        private bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public Orientation Orientation { get; set; }
    }

    /// <summary>
    /// Keeps one of its radio buttons checked: Check(id) checks it and unchecks the others, then
    /// raises CheckedChange; a child added without an id gets a generated one.
    /// </summary>
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }

        public int CheckedRadioButtonId { get; private set; } = NoId;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// Gives a generated id to every child without one, whereas Android's RadioGroup does so
        /// only for radio buttons.
        /// </summary>
        public override void OnViewAdded(View child)
        {
            if (child.Id == NoId)
                child.Id = GenerateViewId();
            base.OnViewAdded(child);
        }

        /// <summary>
        /// Setting Checked on a radio button directly leaves CheckedRadioButtonId unchanged here,
        /// unlike Android, whose group tracks its buttons' checked changes.
        /// </summary>
        public void Check(int id)
        {
            if (id == CheckedRadioButtonId)
                return;
            for (int i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is RadioButton button)
                    button.Checked = button.Id == id;
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public void ClearCheck() => Check(NoId);

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }
}
