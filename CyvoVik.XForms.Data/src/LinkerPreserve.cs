/*
 * Declares a string-to-string dictionary for URL query values, a marker attribute, and a static
 * class whose only code refers to the Akavache SQLite blob cache type.
 */
using System;
using Akavache.Sqlite3;

namespace CyvoVik.XForms.Data
{
   
    public class UrlParameters : System.Collections.Generic.Dictionary<string, string>
    {
        public UrlParameters() : base()
        {
        }

    }

    [Preserve]
    public static class LinkerPreserve
    {
        /// <summary>
        /// Running this constructor always throws, so any first access to LinkerPreserve fails with
        /// a type initialization error.
        /// </summary>
        static LinkerPreserve()
        {
            // Ensure some code is not stripped.
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }

    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute(): base()
        {
        }

    }
}
