using System;
using System.IO;
using System.Linq;
using Android.Content;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Pages.Company;
using Xamarin.Forms;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Company
{
    /// <summary>
    /// What the company-card tests do on the screen: open a card by its link, find and tap what a
    /// user sees, switch its tabs, and hear what the app hands the host (the "[open]", "[share]"
    /// and "[intent]" lines the stand-ins print).
    /// </summary>
    static class Card
    {
        public const string HORNOS = "B10000008", HORNOS_NAME = "HORNOS ORTEGA SL";

        /// <summary>The company whose report Carlos has paid (the tests that need it mark it paid).</summary>
        public const string PAID = "B59648683";

        /// <summary>Taps the company's link, https://www.cyvovik.com/nif/&lt;NIF&gt;, and waits for its card.</summary>
        public static CompanyMasterPage Open(AppHost app, Ui ui, string nif)
        {
            app.Device.StartActivitySync(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://www.cyvovik.com/nif/" + nif)));
            return Shows(app, ui, nif);
        }

        /// <summary>The card of this company, once it is the page that shows.</summary>
        public static CompanyMasterPage Shows(AppHost app, Ui ui, string nif)
        {
            CompanyMasterPage card = null;
            ui.WaitUntil(() => (card = Launcher.Screen.Shown(Application.Current.MainPage) as CompanyMasterPage)?.BindingContext.NIF == nif,
                $"the card of {nif} never showed");
            app.Device.WaitForIdleSync();
            return card;
        }

        /// <summary>The visible label with this text under root.</summary>
        public static Label Label(Ui ui, Element root, string text)
        {
            Label label = null;
            ui.WaitUntil(() => (label = Ui.All(root).OfType<Label>().FirstOrDefault(l => l.Text == text && IsShown(l))) != null,
                $"no label \"{text}\"");
            return label;
        }

        static bool IsShown(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        /// <summary>Taps the first view at or above this one that hears taps.</summary>
        public static void TapOn(Ui ui, Element element)
        {
            var view = element;
            while (!(view is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
                view = view.Parent;
            ui.Tap((View)view);
        }

        /// <summary>Taps a tab of a card's Card/Report switch.</summary>
        public static void TapTab(Ui ui, Page card, string text) => TapOn(ui, Label(ui, card, text));

        /// <summary>Closes the popup that shows with its OK button, once it says this.</summary>
        public static void Accept(Ui ui, string message)
        {
            var dialog = ui.WaitForPopup<CyvoVik.XForms.Popups.OkDialog>();
            Assert.Equal(message, ui.OnMain(() => dialog.FindByName<Label>("Message").Text));
            ui.Tap(ui.OnMain(() => dialog.FindByName<Button>("OkButton")));
            ui.WaitUntil(() => !CyvoVik.XForms.Droid.Popups.PopupHost.Shown.Contains(dialog), "the popup stayed");
        }
    }

    /// <summary>What the app prints for the host while it lives: "[open] ...", "[share] ...", "[intent] ...".</summary>
    sealed class HostOutput : IDisposable
    {
        readonly TextWriter before = Console.Out;
        readonly StringWriter heard = new StringWriter();

        public HostOutput() => Console.SetOut(TextWriter.Synchronized(new Tee(before, heard)));

        public string Text => heard.ToString();

        public void Dispose() => Console.SetOut(before);

        sealed class Tee : TextWriter
        {
            readonly TextWriter a, b;
            public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
            public override System.Text.Encoding Encoding => a.Encoding;
            public override void Write(char value) { a.Write(value); b.Write(value); }
            public override void Write(string value) { a.Write(value); b.Write(value); }
            public override void WriteLine(string value) { a.WriteLine(value); b.WriteLine(value); }
        }
    }
}
