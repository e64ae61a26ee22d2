/*
 * Converts a sequence to an ObservableCollection by adding item by item, and finds a sequence's
 * last element by walking it to the end.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyvoVik.XForms.Utils
{
    public static class IEnumerableExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            var ret = new ObservableCollection<T>();
            ret.AddRange(items);
            return ret;
        }


        /// <summary>
        /// Enumerates the whole sequence. An empty one gives null, which can't be told apart from a
        /// null last item.
        /// </summary>
        public static T GetLast<T>(this IEnumerable<T> items) where T : class
        {
            T ret = default(T);

            IEnumerator<T> enumerator = items.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ret = enumerator.Current;
            }

            return ret;
        }
    }
}
