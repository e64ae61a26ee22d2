/*
 * Shows an about page whose label text gets every web address turned into a blue, underlined span
 * that opens it in an in-app web page; a separate button opens a fixed site URL the same way. The
 * constructor wires the button tap and rewrites the label once, after the XAML has been loaded. On
 * the first navigation in, the page records its bounds, one unit shorter; on each later return it
 * lays the scroll container out to that stored rectangle.
 */
using System;
using System.Text.RegularExpressions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.Localization;

namespace CyvoVik.XForms.Pages.Utils
{    
    public partial class AboutPage : AboutPageXaml, INavigationEventReceiver
    {
        public AboutPage ()
        {
            // This must run first, because btnWeb, scrollContainer and AboutIxtaniaLabel are
            // created by the XAML it loads.
            InitializeComponent ();
            btnWeb.GestureRecognizers.Add (new TapGestureRecognizer { NumberOfTapsRequired = 1, Command = new Command (WebButtonTapped) });

            this.ConvertUrlsToHyperLinks ();
        }

        /// <summary>
        /// Stays null until the first OnNavigateIn and is never replaced after that.
        /// </summary>
        private Rectangle? rect;
        public void OnNavigateIn (NavigationSource source)
        {            
            if (!rect.HasValue) {
                rect = new Rectangle (X, Y, Width, Height - 1);
            } else {
                scrollContainer.LayoutTo(rect.Value);
            }

        }

        public void OnNavigateOut (NavigationSource source, INavigationEventReceiver target = null)
        {
        
        }

        void WebButtonTapped ()
        {            
            // The callback given to WebPage pops it, returning to this page.
            Navigation.PushAsync (new WebPage (TextResources.cyvoVik_Url, () => {
                Navigation.PopAsync();
            }));            
        }

        void ConvertUrlsToHyperLinks ()
        {

            string hyperTextRAW = AboutIxtaniaLabel.Text;
            AboutIxtaniaLabel.Text = "";
            try {

                var fs = new FormattedString ();

                // Matches 2–256 URL-like characters, a dot, a 2–4 lowercase-letter suffix ending
                // at a word boundary, then an optional path.
                string pattern = @"[-a-zA-Z0-9@:%_\+.~#?&//=]{2,256}\.[a-z]{2,4}\b(?:\/[-a-zA-Z0-9@:%_\+.~#?&//=]*)?";
                var hyperLinks = Regex.Matches (hyperTextRAW, pattern);
                // Splitting on the same pattern (it has no capturing groups) gives the text around
                // the matches, one entry more than the matches: "go ab.com now" gives matches
                // ["ab.com"] and split ["go ", " now"], so normalText[x] comes before link x.
                var normalText = Regex.Split (hyperTextRAW, pattern);

                var style = new Style(typeof(Span)) {
                    Setters = {
                        new Setter {
                            Property = Span.TextColorProperty,
                            Value = Color.Blue
                        },
                        new Setter {
                            Property = Span.TextDecorationsProperty,
                            Value = TextDecorations.Underline
                        }
                    }
                };

                // With no match the whole text is added as a single plain span.
                if (hyperLinks.Count >= 1) {
                    for (int x = 0; x < hyperLinks.Count; x++) {

                        string hyperLink = hyperLinks [x].Value;
                        string normaltxt = normalText [x];

                        // Normal non-tappable text.
                        fs.Spans.Add (new Span { Text = normaltxt });

                        // Tappable links specifying a url.
                        var tappableSpan = new Span{ 
                            Style = style,
                            Text = hyperLink
                        };

                        tappableSpan.GestureRecognizers.Add(new TapGestureRecognizer {
                            Command = new Command (() =>
                            {
                                Navigation.PushAsync(new WebPage((hyperLink.Contains("https") ? hyperLink  : "https://" + hyperLink), () =>
                                {
                                    Navigation.PopAsync();
                                }));
                            })
                        });

                        fs.Spans.Add (tappableSpan);

                        if (x == hyperLinks.Count - 1) {
                            // After the final link, the extra split entry adds the trailing text,
                            // which may be an empty string.
                            fs.Spans.Add (new Span{ Text = normalText [x + 1] });
                        }
                    }
                } else {
                    fs.Spans.Add (new Span { Text = hyperTextRAW });
                }

                AboutIxtaniaLabel.FormattedText = fs;

            } catch (Exception) {

                // On any exception, the label falls back to the original unformatted text.
                AboutIxtaniaLabel.Text = hyperTextRAW;
            }
        }
    }

    /// <summary>
    /// An empty ContentPage subclass that the partial AboutPage derives from.
    /// </summary>
    public class AboutPageXaml: ContentPage {}
}
