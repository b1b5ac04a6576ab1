using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MobileApp.Helpers
{
    /// <summary>
    ///     A wrapper class that allows us to group items together in a
    ///     single ObservableCollection.
    /// </summary>
    /// <typeparam name="TK">The group class type.</typeparam>
    /// <typeparam name="T">The group item class type.</typeparam>
    public class Grouping<TK, T> : ObservableCollection<T>
    {
        /// <summary>
        /// Items is filled directly, so building the group raises no change notification for each
        /// item.
        /// </summary>
        public Grouping(TK key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                Items.Add(item);
        }

        public TK Key { get; private set; }
    }
}
