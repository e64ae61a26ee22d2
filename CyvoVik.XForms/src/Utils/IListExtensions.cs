/*
 * Appends each item of the sequence in order through Add; a null sequence throws when it is
 * enumerated.
 */
using System.Collections.Generic;

namespace CyvoVik.XForms.Utils
{
    public static class IListExtensions
    {
        public static void AddRange<T>(this IList<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
