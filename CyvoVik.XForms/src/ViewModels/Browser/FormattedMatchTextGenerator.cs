/*
 * Builds Xamarin.Forms FormattedStrings that colour the parts of a text matching a search term
 * blue, either as case-insensitive substrings or as whole words. It can also prefix an existing
 * FormattedString with plain text. An empty input or term falls back to a single plain span.
 */
using System;
using Xamarin.Forms;
using System.Linq;

namespace CyvoVik.XForms.ViewModels.Browser
{
    internal static class FormattedMatchTextGenerator
    {
        static Color MatchColor = Color.Blue;

        /// <summary>
        /// Splits the upper-cased input on the upper-cased term, then cuts the original input by
        /// token lengths so the spans keep the original casing. For "Acme Foods" and "foo", the
        /// tokens "ACME " and "DS" give the spans "Acme ", blue "Foo" and "ds". A matched span is
        /// emitted only while input remains.
        /// </summary>
        internal static FormattedString GenerateFormatting(string inputString, string matchString)
        {
            if (!string.IsNullOrEmpty(inputString) && !string.IsNullOrEmpty(matchString))
            { 
                var match = matchString.ToUpperInvariant();
                var tokens = inputString.ToUpperInvariant().Split(new string[] { match }, StringSplitOptions.None);
                var result = new FormattedString();
            
                for (var i = 0; i < tokens.Length; i++)
                {
                    if (!string.IsNullOrEmpty(tokens[i]))
                        result.Spans.Add(CreateUnmatchedSpan(ExtractFragment(ref inputString, tokens[i].Length)));
                    if (inputString.Length > 0)
                        result.Spans.Add(CreateMatchedSpan(ExtractFragment(ref inputString, match.Length)));
                }
                return result;
            }

            var resultOriginal = new FormattedString();
            resultOriginal.Spans.Add(CreateUnmatchedSpan(inputString));
            return resultOriginal;
        }

        /// <summary>
        /// Compares whole space-separated words, so "RUIZ" matches but "RUI" does not. Spans hold
        /// the upper-cased words, and every word, the last one included, is followed by a space.
        /// </summary>
        internal static FormattedString GenerateFormattingForAdministrator(string inputString, string matchString)
        {
            if (!string.IsNullOrEmpty(inputString) && !string.IsNullOrEmpty(matchString))
            {

                var chunks = matchString.ToUpperInvariant().Split(' ').ToList();
                var chunksName = inputString.ToUpperInvariant().Split(' ').ToList();
                var result = new FormattedString();
                foreach (var Palabra in chunksName)
                {
                    if (chunks.Any(x => x == Palabra))
                    {
                        result.Spans.Add(CreateMatchedSpan(Palabra));
                        result.Spans.Add(CreateUnmatchedSpan(" "));      
                    }
                    else
                    {
                        result.Spans.Add(CreateUnmatchedSpan(Palabra + " "));
                    }
                }

                return result;
            }

            var resultOriginal = new FormattedString();
            resultOriginal.Spans.Add(CreateUnmatchedSpan(inputString));
            return resultOriginal;
        }

        internal static FormattedString AddAtStart(FormattedString texto, string textonuevo)
        {
            var result = new FormattedString();
            result.Spans.Add(CreateUnmatchedSpan(textonuevo));
            // The same Span objects are added to the new string after the uncoloured prefix span.
            foreach (var span in texto.Spans)
            {
                result.Spans.Add(span);
            }

            
            return result;
        }

        /// <summary>
        /// Returns the first tokenLength characters and leaves the rest in input for the next call.
        /// </summary>
        static string ExtractFragment(ref string input, Int32 tokenLength)
        {
            var result = input.Substring(0, tokenLength);
            input = input.Substring(tokenLength, input.Length - tokenLength);
            return result;
        }

        static Span CreateMatchedSpan(string text)
        {
            return new Span
            {
                ForegroundColor = MatchColor,
                Text = text
            };
        }

        static Span CreateUnmatchedSpan(string text)
        {
            return new Span
            {
                Text = text
            };
        }
    }
}
