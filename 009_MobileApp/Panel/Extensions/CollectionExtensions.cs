/*
 * Copies a sequence into a new ObservableCollection, enumerating it once, so bindings see later
 * adds and removes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MobileApp.Extensions
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }
    }
}
