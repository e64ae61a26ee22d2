/*
 * Tests a string against a regex pattern. Null gives false, and an unanchored pattern matches
 * anywhere, so "abc1" passes \d.
 */
using System.Text.RegularExpressions;

namespace CyvoVik.XForms.Utils
{
    public static class StringExtensions
    {
        public static bool Validate(this string str, string regex)
        {
            if (str == null)
                return false;

            return Regex.IsMatch(str, regex);
        }
    }
}
