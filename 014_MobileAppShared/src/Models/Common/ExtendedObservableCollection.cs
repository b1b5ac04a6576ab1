using System.Collections.Specialized;
using System.ComponentModel;

namespace MobileApp.Shared.Models.Common;

/// <summary>
/// An observable collection that can take many items at once and tells its listeners only once.
/// </summary>
public class ExtendedObservableCollection<T> : ObservableCollection<T>
{
    public ExtendedObservableCollection()
    {
    }

    public ExtendedObservableCollection(IEnumerable<T> items) : base(items)
    {
    }

    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            Items.Add(item);
        }

        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void ReplaceRange(IEnumerable<T> items)
    {
        Items.Clear();
        AddRange(items);
    }
}
