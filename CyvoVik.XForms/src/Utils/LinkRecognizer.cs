/*
 * Turns link text into a Lint value by enum name, ignoring case, so "to_login" gives TO_LOGIN.
 * Text that doesn't parse throws LinkNotRecognizedException.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Utils.Enum;

namespace CyvoVik.XForms.Utils
{
    public class LinkRecognizer
    {
        public static Lint Recognize(string lintStr)
        {
            Lint result;
            if (!Lint.TryParse<Lint>(lintStr, ignoreCase: true, result: out result))
                throw new LinkNotRecognizedException("Can't recognize this link text.");

            return result;
        }
    }
}
