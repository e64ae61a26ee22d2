/*
 * Adds items to an ObservableCollection one at a time, raising one change event per item. Also
 * builds groups from a flat list by the value of a property named at run time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CyvoVik.XForms.Utils
{
    public static class ObservableCollectionExtensions
    {
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// For example, items whose City values are A, B, A with propertyName City add two groups
        /// in first-seen order: A with two items and B with one.
        /// </summary>
        public static void AddRange<T, K>(this ObservableCollection<Grouping<T, K>> collection, IEnumerable<T> items, string propertyName)
        {
            // The check uses the declared type T, while the grouping below reads each item's
            // runtime type. There, Single throws if that type has no property with the name or has
            // several.
            if (typeof(T).GetRuntimeProperties().All(propertyInfo => propertyInfo.Name != propertyName))
                throw new ArgumentException(String.Format("Type '{0}' does not have a property named '{1}'", typeof(T).Name, propertyName));

            IEnumerable<IGrouping<object, T>> groupings = items.GroupBy(t => t.GetType().GetRuntimeProperties().Single(propertyInfo => propertyInfo.Name == propertyName).GetValue(t));

            // Each key is cast to K, so a property value of another type throws
            // InvalidCastException.
            collection.AddRange(groupings.Select(grouping => new Grouping<T, K>(grouping, (K)grouping.Key)));
        }
    }
}
