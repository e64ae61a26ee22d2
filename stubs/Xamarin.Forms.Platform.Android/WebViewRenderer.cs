// Stand-in for Xamarin.Forms' Android web view renderer (the browser view that shows a WebView's
// Source). Headless: it fetches pages over HTTP and keeps the one that shows (Url, Document),
// asks the element before each navigation to an address (Navigating, which may cancel it) and
// tells it after each page loads (Navigated). It runs no JavaScript, save a body's onload that
// submits one of the page's forms (document.NAME.submit()), which it submits as a browser does.
// A user's tap on a link is Tap(text). The platform gives one to each WebView that joins the app's
// pages (Shown), as Android does, so its Source loads when its page is pushed; an address that can't
// be reached fails to load, as on a device without network: the element gets Navigated with Failure.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(WebView), typeof(WebViewRenderer))]
namespace Xamarin.Forms.Platform.Android
{
    public class WebViewRenderer : VisualElementRenderer<WebView>, IWebViewDelegate
    {
        static readonly HttpClient http = new HttpClient();

        public WebViewRenderer(Context context) : base(context) { }

        /// <summary>The address of the page that shows (null for HTML given without one).</summary>
        public string Url { get; private set; }

        /// <summary>The page that shows.</summary>
        public IHtmlDocument Document { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            e.NewElement?.Source?.Load(this);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                Element.Source?.Load(this);
        }

        public void LoadUrl(string url) => _ = Navigate(url, null);

        public void LoadHtml(string html, string baseUrl) => Show(html, baseUrl);

        /// <summary>The user taps the link with this text: the browser follows it.</summary>
        public Task Tap(string linkText)
        {
            var href = Document.QuerySelectorAll("a[href]").First(a => a.TextContent.Trim() == linkText).GetAttribute("href");
            return Navigate(Resolve(href), null);
        }

        string Resolve(string address) => Url == null ? new Uri(address).AbsoluteUri : new Uri(new Uri(Url), address).AbsoluteUri;

        async Task Navigate(string url, HttpContent form)
        {
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            ((IWebViewController)Element).SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            try
            {
                var response = form == null ? await http.GetAsync(url) : await http.PostAsync(url, form);
                response.EnsureSuccessStatusCode();
                Show(await response.Content.ReadAsStringAsync(), url);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                ((IWebViewController)Element).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Failure));
            }
        }

        void Show(string html, string url)
        {
            Url = url;
            Document = new HtmlParser().ParseDocument(html);
            ((IWebViewController)Element).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, Element.Source, url, WebNavigationResult.Success));

            var onload = Regex.Match(Document.Body?.GetAttribute("onload") ?? "", @"document\.(\w+)\.submit\(\)");
            var form = Document.Forms.FirstOrDefault(f => onload.Success && f.Name == onload.Groups[1].Value);
            if (form != null)
                _ = Submit(form);
        }

        Task Submit(IHtmlFormElement form)
        {
            var fields = form.Elements.OfType<IHtmlInputElement>().Where(i => !string.IsNullOrEmpty(i.Name))
                .Select(i => new KeyValuePair<string, string>(i.Name, i.Value)).ToList();
            var action = Resolve(form.GetAttribute("action"));
            if (string.Equals(form.Method, "post", StringComparison.OrdinalIgnoreCase))
                return Navigate(action, new FormUrlEncodedContent(fields));
            return Navigate(action.Split('?')[0] + "?" + string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))), null);
        }
    }
}
