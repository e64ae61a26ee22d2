// Stand-in for Mono.Android's Android.Graphics (+ .Drawables, .Drawables.Shapes), Android.Text
// (+ .Method, .Style) and Android.Util: colours, typefaces and bitmaps as values (nothing is drawn),
// HTML turned into text with its links as URLSpans, and the display metrics of this device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color White => new Color(255, 255, 255, 255);
    }

    public enum TypefaceStyle
    {
        Normal = 0
    }

    public class Typeface : Java.Lang.Object
    {
        /// <summary>
        /// Gives a new Typeface on every call and ignores the family name and the style, where
        /// Android looks the family up and applies the style to it.
        /// </summary>
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface();
    }

    /// <summary>A bitmap's size; its pixels are not kept.</summary>
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// Keeps only the requested size and ignores src and filter, where Android builds a new
        /// bitmap with src's pixels scaled to that size.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// The Resources argument is ignored here, where Android uses it to set the drawable's
        /// target density.
        /// </summary>
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    /// <summary>android.graphics.drawable.shapes.Shape; CyvoVik.XForms.Droid imports its namespace and uses none of it.</summary>
    public abstract class Shape : Java.Lang.Object
    {
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        TextFlagNoSuggestions = 0x80000
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
        Java.Lang.Object[] GetSpans(int queryStart, int queryEnd, Java.Lang.Class kind);
        int GetSpanStart(Java.Lang.Object tag);
        int GetSpanEnd(Java.Lang.Object tag);
        SpanTypes GetSpanFlags(Java.Lang.Object tag);
    }

    /// <summary>Text with spans (objects marking a range of it, e.g. a link).</summary>
    public class SpannableStringBuilder : Java.Lang.Object, ISpanned
    {
        private readonly string text;
        private readonly List<(Java.Lang.Object Tag, int Start, int End, SpanTypes Flags)> spans =
            new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public SpannableStringBuilder(Java.Lang.ICharSequence text)
        {
            this.text = text?.ToString() ?? "";
            if (text is ISpanned spanned)
                foreach (var tag in spanned.GetSpans(0, this.text.Length, Java.Lang.Class.FromType(typeof(Java.Lang.Object))))
                    spans.Add((tag, spanned.GetSpanStart(tag), spanned.GetSpanEnd(tag), spanned.GetSpanFlags(tag)));
        }

        internal SpannableStringBuilder(string text)
        {
            this.text = text;
        }

        public int Length() => text.Length;

        public Java.Lang.Object[] GetSpans(int queryStart, int queryEnd, Java.Lang.Class kind) =>
            spans.Where(s => kind.Type.IsInstanceOfType(s.Tag) && s.Start <= queryEnd && s.End >= queryStart).Select(s => s.Tag).ToArray();

        public int GetSpanStart(Java.Lang.Object tag) => spans.Where(s => s.Tag == tag).Select(s => s.Start).DefaultIfEmpty(-1).First();

        public int GetSpanEnd(Java.Lang.Object tag) => spans.Where(s => s.Tag == tag).Select(s => s.End).DefaultIfEmpty(-1).First();

        public SpanTypes GetSpanFlags(Java.Lang.Object tag) => spans.Where(s => s.Tag == tag).Select(s => s.Flags).FirstOrDefault();

        /// <summary>
        /// Takes any start and end without a bounds check, where Android throws
        /// IndexOutOfBoundsException for a range outside the text or one whose end comes before its
        /// start.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            RemoveSpan(what);
            spans.Add((what, start, end, flags));
        }

        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.Tag == what);

        public override string ToString() => text;
    }

    public static class Html
    {
        /// <summary>
        /// The text of an HTML fragment: &lt;br&gt; and &lt;p&gt; become line breaks, other tags go,
        /// entities are decoded, and each &lt;a href&gt; becomes a URLSpan over its text.
        /// </summary>
        public static ISpanned FromHtml(string source)
        {
            var text = new StringBuilder();
            var links = new List<(string Url, int Start, int End)>();
            string openUrl = null;
            int openStart = 0;
            foreach (Match m in Regex.Matches(source ?? "", @"<(/?)(\w+)([^>]*)>|[^<]+|<"))
            {
                if (!m.Groups[2].Success)
                {
                    text.Append(WebUtility.HtmlDecode(m.Value));
                    continue;
                }
                string tag = m.Groups[2].Value.ToLowerInvariant();
                bool closing = m.Groups[1].Value == "/";
                // Only br, p and a have an effect here; tags such as b or i leave no StyleSpan,
                // unlike Android's Html.fromHtml.
                if (tag == "br" || (tag == "p" && closing))
                    text.Append('\n');
                else if (tag == "a" && !closing)
                {
                    var href = Regex.Match(m.Groups[3].Value, "href\\s*=\\s*(\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase);
                    openUrl = href.Success ? WebUtility.HtmlDecode(href.Groups[2].Success && href.Groups[2].Length > 0 ? href.Groups[2].Value : href.Groups[3].Value) : null;
                    openStart = text.Length;
                }
                else if (tag == "a" && openUrl != null)
                {
                    links.Add((openUrl, openStart, text.Length));
                    openUrl = null;
                }
            }
            var builder = new SpannableStringBuilder(text.ToString());
            foreach (var link in links)
                builder.SetSpan(new Android.Text.Style.URLSpan(link.Url), link.Start, link.End, SpanTypes.ExclusiveExclusive);
            return builder;
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : Android.Runtime.IJavaObject
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        private static readonly LinkMovementMethod instance = new LinkMovementMethod();

        public static IMovementMethod Instance => instance;
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);
    }

    public class URLSpan : ClickableSpan
    {
        public URLSpan(string url)
        {
            URL = url;
        }

        public string URL { get; }

        /// <summary>Opens the link in the browser: the host's, which is told "[open] &lt;url&gt;".</summary>
        public override void OnClick(Android.Views.View widget) => Console.WriteLine("[open] " + URL);
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    /// <summary>This device's display: 1080x1920 pixels at density 2.625 (420 dpi).</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density => 2.625f;
        public int WidthPixels => 1080;
        public int HeightPixels => 1920;
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip:
                // Sp is scaled by Density alone, where Android multiplies by ScaledDensity, which
                // also carries the user's font size setting.
                case ComplexUnitType.Sp:
                    return value * metrics.Density;
                default:
                    return value;
            }
        }
    }
}
