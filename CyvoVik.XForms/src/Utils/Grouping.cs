/*
 * An observable list of items that carries the Key they were grouped under, as built by
 * ObservableCollectionExtensions.AddRange.
 */
using CyvoVik.XForms.Data.Exceptions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyvoVik.XForms.Utils
{
    public class Grouping<T, K> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(IEnumerable<T> items, K key)
        {
            Key = key;
            // Items are added to the inner list, so no change notifications fire during
            // construction.
            Items.AddRange(items);
        }
    }
}
