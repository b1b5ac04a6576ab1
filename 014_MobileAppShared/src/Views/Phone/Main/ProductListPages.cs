/*
 * Builds the products tab's list pages in code. The base page lays out a message bar, a fetching
 * spinner and a single-select list bound to the view model's items, empty text and select command.
 * Each subclass supplies only a title key and the two item properties its rows show.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Main;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Views.Phone.Main;

/// <summary>
/// A product list of the products tab: the page's message bar, a spinner while loading, the items
/// (or what the empty list says), tapped to open one.
/// </summary>
public abstract class ProductListPage : BaseContentPage
{
    /// <summary>
    /// titleKey is a localization key; the title binds to its translation rather than holding a
    /// fixed string.
    /// </summary>
    protected ProductListPage(string titleKey)
    {
        SetBinding(TitleProperty, new LocalizationResourceManager.Maui.TranslateExtension { Text = titleKey }.ProvideValue(null));

        var spinner = new Spinner { HorizontalOptions = LayoutOptions.Center };
        spinner.SetBinding(IsVisibleProperty, new Binding(nameof(ProductListViewModel.IsFetching)));

        // The template calls CreateItem for each item the list realizes, so rows are built after
        // construction, not inside it.
        var list = new CollectionView { SelectionMode = SelectionMode.Single, ItemTemplate = new DataTemplate(CreateItem) };
        list.SetBinding(ItemsView.ItemsSourceProperty, new Binding(nameof(ProductListViewModel.Items)));
        list.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, new Binding(nameof(ProductListViewModel.SelectCommand)));
        // The parameter is bound to the list's own SelectedItem, so SelectCommand receives the
        // tapped item.
        list.SetBinding(SelectableItemsView.SelectionChangedCommandParameterProperty, new Binding(nameof(SelectableItemsView.SelectedItem), source: list));
        var empty = new EmptyListView();
        empty.SetBinding(EmptyListView.TextProperty, new Binding(nameof(ProductListViewModel.EmptyText)));
        list.EmptyView = empty;
        // Clearing is dispatched so it runs after the change has reached the command; a row left
        // selected would raise no new change when tapped again.
        list.SelectionChanged += (_, _) => Dispatcher.Dispatch(() => list.SelectedItem = null);

        // Rows hold the message, the spinner, then the list in the star row, which takes the
        // remaining height.
        var grid = new Grid { RowDefinitions = [new(GridLength.Auto), new(GridLength.Auto), new(GridLength.Star)], Padding = new Thickness(16) };
        grid.Add(new MessageControl(), 0, 0);
        grid.Add(spinner, 0, 1);
        grid.Add(list, 0, 2);
        Content = grid;
    }

    /// <summary>
    /// One row: its title and the line under it.
    /// </summary>
    protected abstract View CreateItem();

    /// <summary>
    /// Paths resolve against each item's binding context, so they must name properties of the item
    /// type.
    /// </summary>
    protected static View Row(string titlePath, string descriptionPath)
    {
        var title = new Label { FontAttributes = FontAttributes.Bold };
        title.SetBinding(Label.TextProperty, new Binding(titlePath));
        var description = new Label();
        description.SetBinding(Label.TextProperty, new Binding(descriptionPath));
        return new VerticalStackLayout { Padding = new Thickness(0, 12), Children = { title, description, new RuleControl() } };
    }
}

public class AccountsListPage() : ProductListPage("services_accounts_title")
{
    protected override View CreateItem() => Row(nameof(SelectableListItem.Title), nameof(SelectableListItem.Description));
}

public class CardsListPage() : ProductListPage("services_cards_title")
{
    protected override View CreateItem() => Row(nameof(CardInfoModel.Name), nameof(CardInfoModel.Pan));
}

public class InvestmentsPage() : ProductListPage("services_investments_title")
{
    protected override View CreateItem() => Row(nameof(SelectableListItem.Title), nameof(SelectableListItem.Description));
}
