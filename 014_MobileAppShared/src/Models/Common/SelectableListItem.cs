using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using QuaroNo.Interfaces;

namespace MobileApp.Shared.Models.Common;

/// <summary>
/// A row of a selection or radio list.
/// </summary>
public partial class SelectableListItem : ObservableObject, IListItem
{
    [ObservableProperty]
    public partial string Title { get; set; }

    [ObservableProperty]
    public partial string Description { get; set; }

    [ObservableProperty]
    public partial string AccessibilityDescription { get; set; }

    [ObservableProperty]
    public partial bool IsSelected { get; set; }

    [RelayCommand]
    private void ToggleSelection()
    {
        IsSelected = !IsSelected;
    }
}

/// <summary>
/// A selectable row carrying the model it shows.
/// </summary>
public partial class SelectableListItem<T> : SelectableListItem
{
    public SelectableListItem(T item, bool isSelected = false)
    {
        Item = item;
        IsSelected = isSelected;
    }

    public T Item { get; }
}
