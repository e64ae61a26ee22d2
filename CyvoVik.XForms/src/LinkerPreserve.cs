/*
 * A static class marked with the locally defined Preserve attribute, whose static constructor
 * names SQLitePersistentBlobCache by type, so that type is referenced from this assembly.
 */
using Akavache.Sqlite3;
using System;

namespace CyvoVik.XForms
{
    // See http://developer.xamarin.com/guides/ios/advanced_topics/linking/#Linker_Behavior for information

    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            // force load
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }

    public class PreserveAttribute : Attribute
    {
    }
}
