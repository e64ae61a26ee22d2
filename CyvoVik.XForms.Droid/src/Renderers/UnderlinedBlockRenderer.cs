using System;
using System.ComponentModel;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using CyvoVik.XForms.Droid.Renderers;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CyvoVik.XForms.Controls.UnderlinedBlock), typeof(UnderlinedBlockRenderer))]
namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>
    /// Android renderer for UnderlinedBlock
    /// </summary>
    public class UnderlinedBlockRenderer:EditorRenderer
    {

        public UnderlinedBlockRenderer(Android.Content.Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Configuration happens only when attached to an element that has a native control.
            if (e.NewElement != null)
            {
                var element = Element as Controls.UnderlinedBlock;

                if(Control != null)
                {
                    // Only the text present at this point is turned into links.
                    // OnElementPropertyChanged adds nothing to the base behaviour.
                    var textView = setTextViewHTML(Control, Control.Text);

                    textView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                    textView.SetLinkTextColor(Statics.Palette.LinkColor.ToAndroid());
                    // OverrideTextColor selects the element's own colour, otherwise the palette
                    // text colour. The size falls back to 15 dip when none is set.
                    textView.SetTextColor(element.OverrideTextColor ?
                                                            element.UnderlinedBlockTextColor.ToAndroid() :
                                                            Statics.Palette.TextColor.ToAndroid());
                    textView.SetTextSize(ComplexUnitType.Dip,
                                            element.UnderlinedBlockFontSize.HasValue ?
                                                                        element.UnderlinedBlockFontSize.Value :
                                                                        15f);
                    //Avoid that unwanted keyboard appears when links are clicked due to custom Control rendering (Control is not configured not to be editable).
                    textView.InputType = textView.InputType | Android.Text.InputTypes.TextFlagNoSuggestions; //Desactivamos validaciones, autocorrección y sugerencias en la entrada de datos
                    textView.ShowSoftInputOnFocus = false;

                    //Desactivar Scroll horizontal o vertical. Pese a que el contenido se ajuste, a veces toca o lo arrastra.
                    textView.HorizontalScrollBarEnabled = false;
                    textView.VerticalScrollBarEnabled = false;
                    textView.SetHorizontallyScrolling(false);
                    textView.SetCursorVisible(false);
                    textView.SetPadding(0, 0, 0, 0);

                    // The same control instance, now configured, is passed back as the native
                    // control.
                    SetNativeControl(textView);

                }


            }
        }

        //Función encargada de hacer los enlaces clickables ya que en Android la función "HREF" no funciona correctamente
        protected void makeLinkClickable(SpannableStringBuilder strBuilder, URLSpan span)
        {
            // The clickable span copies the URL span's exact range and flags. The URLSpan is then
            // removed, so only the in-app handler reacts to a tap.
            var start = strBuilder.GetSpanStart(span);
            var end = strBuilder.GetSpanEnd(span);
            var flags = strBuilder.GetSpanFlags(span);
            var clickable = new MyClickableSpan(span.URL);
            strBuilder.SetSpan(clickable, start, end, flags);
            strBuilder.RemoveSpan(span);
        }

        protected Xamarin.Forms.Platform.Android.FormsEditText setTextViewHTML(Xamarin.Forms.Platform.Android.FormsEditText textEditor, string html)
        {
            // Anchors in the HTML become URLSpans, and each one is swapped for a MyClickableSpan
            // below.
            ICharSequence sequence = Html.FromHtml(html);
            SpannableStringBuilder strBuilder = new SpannableStringBuilder(sequence);
            var urls = strBuilder.GetSpans(0, sequence.Length(), Java.Lang.Class.FromType(typeof(URLSpan)));
            foreach (URLSpan span in urls)
            {
                makeLinkClickable(strBuilder, span);
            }
            // The spannable buffer and LinkMovementMethod together let the spans receive taps.
            textEditor.SetText(strBuilder, TextView.BufferType.Spannable);
            textEditor.MovementMethod = LinkMovementMethod.Instance;
            return textEditor;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

        }


    }

    // Funcion que hace clickable los clic
    public class MyClickableSpan : ClickableSpan
    {
        private string URL { get; set; }

        public MyClickableSpan(string url)
        {
            URL = url;
        }
        public Action<Android.Views.View> Click;


        //Al hacer clic en un URL se carga en un Webview
        public override async void OnClick(Android.Views.View widget)
        {
            App.Current.LoadWebView(URL);
        }
    }

}
