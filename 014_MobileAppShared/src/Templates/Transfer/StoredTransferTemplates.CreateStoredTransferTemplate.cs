/*
 * Builds, in code, a MAUI row template for a selectable list of stored transfers: each row stacks
 * a selection area, a description, edit and delete actions with the currency, and transfer
 * details. Plain property bindings read from the row's binding context, expected to expose the
 * StoredTransferSelectableListItem members and its wrapped Item. Commands are taken from the
 * nearest ancestor whose binding context is a TransfersToSignViewModel, through one shared
 * relative source.
 */
using Microsoft.Maui.Controls;
using MobileApp.Shared.Models.Transfer.StoredTransfer;
using MobileApp.Shared.ViewModels.Transfer.StoredTransfer;

namespace MobileApp.Shared.Templates.Transfer;

public partial class StoredTransferTemplates : ResourceDictionary
{
    public StoredTransferTemplates()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A new RelativeBindingSource is returned on each access; it walks up the visual tree, so
    /// command bindings resolve only once the row sits under an element whose binding context is a
    /// TransfersToSignViewModel.
    /// </summary>
    private static RelativeBindingSource ViewModelSource =>
        new(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(TransfersToSignViewModel));

    /// <summary>
    /// The factory lambda runs for each row the template creates, giving every row its own view
    /// instances; the order of the Add calls is the top-to-bottom order of the sections.
    /// </summary>
    internal static DataTemplate CreateStoredTransferTemplate() => new(() =>
    {
        var layout = new VerticalStackLayout();
        layout.Add(CreateSelectionView());
        layout.Add(CreateDescriptionView());
        layout.Add(CreateActionsView());
        layout.Add(CreateDetailsView());
        return layout;
    });

    private static View CreateSelectionView()
    {
        var selectionGrid = new Grid();

        var selectedBox = new CheckBox();
        // TwoWay makes a tick in the box write back to IsSelected on the list item, which in turn
        // drives the marker below.
        selectedBox.SetBinding(CheckBox.IsCheckedProperty, nameof(StoredTransferSelectableListItem.IsSelected), BindingMode.TwoWay);
        selectionGrid.Add(selectedBox);

        // With no row or column set, the marker shares the grid's first cell with the checkbox and
        // is drawn over it while IsSelected is true.
        var selectedMarker = new Border();
        selectedMarker.SetBinding(VisualElement.IsVisibleProperty, nameof(StoredTransferSelectableListItem.IsSelected));
        selectionGrid.Add(selectedMarker);

        selectionGrid.SetBinding(SemanticProperties.DescriptionProperty, nameof(StoredTransferSelectableListItem.AccessibilityDescription));

        var toggleTap = new TapGestureRecognizer();
        // Tapping the grid sends the item's HashedId to ToggleSelectionCommand, so selection is
        // toggled by id rather than by the row object.
        toggleTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Item.HashedId");
        toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(TransfersToSignViewModel.ToggleSelectionCommand), source: ViewModelSource));
        selectionGrid.GestureRecognizers.Add(toggleTap);

        return selectionGrid;
    }

    private static View CreateDescriptionView()
    {
        var descriptionLabel = new Label();
        descriptionLabel.SetBinding(Label.TextProperty, nameof(StoredTransferSelectableListItem.Description));
        descriptionLabel.SetBinding(SemanticProperties.DescriptionProperty, nameof(StoredTransferSelectableListItem.AccessibilityDescription));

        // Same command and parameter as the selection grid, so tapping the description toggles
        // selection just as tapping the box area does.
        var toggleTap = new TapGestureRecognizer();
        toggleTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Item.HashedId");
        toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(TransfersToSignViewModel.ToggleSelectionCommand), source: ViewModelSource));
        descriptionLabel.GestureRecognizers.Add(toggleTap);

        return descriptionLabel;
    }

    private static View CreateActionsView()
    {
        var actionsLayout = new HorizontalStackLayout();

        var editButton = new Button();
        editButton.SetBinding(SemanticProperties.DescriptionProperty, nameof(StoredTransferSelectableListItem.AccessibilityDescription));
        // Binding to "." gives the button the row's own binding context, against which the paths
        // below resolve.
        editButton.SetBinding(BindableObject.BindingContextProperty, ".");
        // Edit receives the whole Item object, while delete below receives only its HashedId.
        editButton.SetBinding(Button.CommandParameterProperty, nameof(StoredTransferSelectableListItem.Item));
        editButton.SetBinding(Button.CommandProperty, new Binding(nameof(TransfersToSignViewModel.EditCommand), source: ViewModelSource));
        actionsLayout.Add(editButton);

        var currencyLabel = new Label();
        currencyLabel.SetBinding(Label.TextProperty, "Item.Currency");
        actionsLayout.Add(currencyLabel);

        var deleteButton = new Button();
        deleteButton.SetBinding(SemanticProperties.DescriptionProperty, nameof(StoredTransferSelectableListItem.AccessibilityDescription));
        deleteButton.SetBinding(BindableObject.BindingContextProperty, ".");
        deleteButton.SetBinding(Button.CommandParameterProperty, "Item.HashedId");
        deleteButton.SetBinding(Button.CommandProperty, new Binding(nameof(TransfersToSignViewModel.DeleteCommand), source: ViewModelSource));
        actionsLayout.Add(deleteButton);

        return actionsLayout;
    }

    private static View CreateDetailsView()
    {
        var detailsLayout = new VerticalStackLayout();

        var amountLabel = new Label();
        amountLabel.SetBinding(Label.TextProperty, nameof(StoredTransferSelectableListItem.AmountDescription));
        detailsLayout.Add(amountLabel);

        var debitAccountLabel = new Label();
        debitAccountLabel.SetBinding(Label.TextProperty, "Item.BankAccountDebit.Name");
        // The label shows the debit account name, but screen readers hear FromAccountDescription
        // instead.
        debitAccountLabel.SetBinding(SemanticProperties.DescriptionProperty, nameof(StoredTransferSelectableListItem.FromAccountDescription));
        detailsLayout.Add(debitAccountLabel);

        var payeeVerifiedIcon = new Image();
        // The icon shows only when HasVerificationOfPayee is true; no image source is set here.
        payeeVerifiedIcon.SetBinding(VisualElement.IsVisibleProperty, nameof(StoredTransferSelectableListItem.HasVerificationOfPayee));
        detailsLayout.Add(payeeVerifiedIcon);

        var creditAccountNameLabel = new Label();
        creditAccountNameLabel.SetBinding(Label.TextProperty, "Item.BankAccountCredit.Name");
        detailsLayout.Add(creditAccountNameLabel);

        var creditAccountNumberLabel = new Label();
        creditAccountNumberLabel.SetBinding(Label.TextProperty, "Item.BankAccountCredit.BankAccountNumber");
        detailsLayout.Add(creditAccountNumberLabel);

        return detailsLayout;
    }
}
