/*
 * Builds in code the visual tree for one stored-transfer list entry: a grid of eight auto-height
 * rows and four columns. Row 0 is a header with a selection indicator, the description, and edit
 * and delete icons; rows 1 to 7 stack bordered white cards spanning all columns for amount, source
 * account, target account, payee verification, statement, execution date and creation date.
 * Display values bind to the entry's own binding context, while the tap commands resolve against
 * the nearest ancestor context of type TransfersToSignViewModel. Styles, colours, fonts and
 * converters are looked up by key through FindResource, and label texts come from Translate
 * bindings.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.BankAccount;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Transfer.StoredTransfer;

namespace MobileApp.Shared.Templates.Transfer;

public partial class StoredTransferTemplates : ResourceDictionary
{
    /// <summary>
    /// Every call creates new controls and returns a new Grid, so no element is shared between two
    /// list entries built from it.
    /// </summary>
    private object LoadStoredTransferItemTemplate()
    {
        var grid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0
        };
        // The style is applied before Padding is set, so the local Padding value takes precedence
        // over any Padding setter in the CollectionItem style. A missing key makes FindResource
        // return null here.
        grid.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));
        grid.Padding = new Thickness(16, 24, 16, 1);

        // The count of eight must cover the highest row index used below, which is 7 for the
        // creation date card. Rows are Auto, so a row whose only child is hidden, such as row 4
        // when verification is off, takes no height.
        for (var i = 0; i < 8; i++)
        {
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        }

        // Column 0 sizes to the selection icon, column 1 takes all remaining width for the
        // description, and columns 2 and 3 size to the edit and delete icons. The cards in rows 1
        // to 7 span all four.
        grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

        // Selection indicator
        var selectionImage = new TintedImage();
        Grid.SetRow(selectionImage, 0);
        Grid.SetColumn(selectionImage, 0);
        // The image source follows IsSelected through the converter, so the icon changes whenever
        // the selection state changes.
        selectionImage.SetBinding(Image.SourceProperty, new Binding("IsSelected", converter: FindResource("IsSelectedToRadioButtonImageSourceConverter") as IValueConverter));
        selectionImage.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
        AutomationProperties.SetIsInAccessibleTree(selectionImage, true);
        selectionImage.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
        // The screen reader text joins the converted selection state first and
        // AccessibilityDescription second, in the order of the inner bindings.
        selectionImage.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
        {
            Converter = FindResource("StringConcatenateMultiValueConverter") as IMultiValueConverter,
            Bindings =
            {
                new Binding("IsSelected", converter: FindResource("IsSelectedToAccessibilityDescriptionConverter") as IValueConverter),
                new Binding("AccessibilityDescription")
            }
        });
        var selectionImageTap = new TapGestureRecognizer();
        // Selection is toggled by the item's HashedId, not by the item object that the edit
        // command receives.
        selectionImageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Item.HashedId"));
        // The command is looked up on the ancestor view model rather than on the entry's own
        // context; see AncestorViewModelBinding.
        selectionImageTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorViewModelBinding("ToggleSelectionCommand"));
        selectionImage.GestureRecognizers.Add(selectionImageTap);
        grid.Children.Add(selectionImage);

        // Description
        var descriptionLabel = new Label();
        Grid.SetRow(descriptionLabel, 0);
        Grid.SetColumn(descriptionLabel, 1);
        descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
        descriptionLabel.FontSize = 15;
        descriptionLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
        descriptionLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
        descriptionLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
        descriptionLabel.Margin = new Thickness(10, 4, 0, 0);
        AutomationProperties.SetIsInAccessibleTree(descriptionLabel, true);
        descriptionLabel.SetBinding(SemanticProperties.DescriptionProperty, new Binding("AccessibilityDescription"));
        // Tapping the description runs the same command with the same parameter as tapping the
        // selection icon, which widens the area that toggles selection.
        var descriptionLabelTap = new TapGestureRecognizer();
        descriptionLabelTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Item.HashedId"));
        descriptionLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorViewModelBinding("ToggleSelectionCommand"));
        descriptionLabel.GestureRecognizers.Add(descriptionLabelTap);
        grid.Children.Add(descriptionLabel);

        // Edit button
        var editButton = new ContentView();
        Grid.SetRow(editButton, 0);
        Grid.SetColumn(editButton, 2);
        editButton.Margin = new Thickness(2, 0);
        editButton.Padding = new Thickness(8, 4);
        AutomationProperties.SetIsInAccessibleTree(editButton, true);
        editButton.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
        // Here the item description comes first and the localized edit word second, the reverse of
        // the selection icon's order.
        editButton.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
        {
            Converter = FindResource("StringConcatenateMultiValueConverter") as IMultiValueConverter,
            Bindings =
            {
                new Binding("AccessibilityDescription"),
                new Binding(".", source: AppResources.accessibility_edit)
            }
        });
        var editTap = new TapGestureRecognizer();
        // Unlike the selection and delete taps, edit receives the whole Item as its parameter.
        editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Item"));
        editTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorViewModelBinding("EditCommand"));
        editButton.GestureRecognizers.Add(editTap);
        var editImage = new TintedImage();
        // Only the pen image's visibility depends on Item.Currency, which
        // ValueIsParameterConverter checks against the parameter "EUR".
        editImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("Item.Currency", converter: FindResource("ValueIsParameterConverter") as IValueConverter, converterParameter: "EUR"));
        editImage.WidthRequest = 20;
        editImage.HeightRequest = 20;
        editImage.Source = ImageSource.FromFile("icon_pen");
        editImage.SetValue(TintedImage.TintColorProperty, FindResource("Neutral-900"));
        editButton.Content = editImage;
        grid.Children.Add(editButton);

        // Delete button
        var deleteButton = new ContentView();
        Grid.SetRow(deleteButton, 0);
        Grid.SetColumn(deleteButton, 3);
        // Zero right margin and padding let the trash icon sit flush against the grid's 16-unit
        // right padding.
        deleteButton.Margin = new Thickness(2, 0, 0, 0);
        deleteButton.Padding = new Thickness(8, 4, 0, 4);
        AutomationProperties.SetIsInAccessibleTree(deleteButton, true);
        deleteButton.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
        deleteButton.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
        {
            Converter = FindResource("StringConcatenateMultiValueConverter") as IMultiValueConverter,
            Bindings =
            {
                new Binding("AccessibilityDescription"),
                new Binding(".", source: AppResources.accessibility_delete)
            }
        });
        var deleteTap = new TapGestureRecognizer();
        // Delete is keyed by Item.HashedId, the same value used for selection.
        deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Item.HashedId"));
        deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorViewModelBinding("DeleteCommand"));
        deleteButton.GestureRecognizers.Add(deleteTap);
        var deleteImage = new TintedImage();
        deleteImage.Source = ImageSource.FromFile("icon_trash");
        deleteImage.SetValue(TintedImage.TintColorProperty, FindResource("Error-600"));
        deleteImage.WidthRequest = 20;
        deleteImage.HeightRequest = 20;
        deleteButton.Content = deleteImage;
        grid.Children.Add(deleteButton);

        // Amount
        var amountContainer = new ExtendedContentView();
        Grid.SetColumn(amountContainer, 0);
        Grid.SetColumnSpan(amountContainer, 4);
        Grid.SetRow(amountContainer, 1);
        amountContainer.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        amountContainer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1));
        amountContainer.Margin = new Thickness(0, 16, 0, 0);
        amountContainer.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
        amountContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        var amountValue = new LabelValueControl();
        amountValue.SetBinding(LabelValueControl.LabelTextProperty, Translate("stored_transfers_list_amount"));
        amountValue.SetBinding(LabelValueControl.ValueTextProperty, new Binding("AmountDescription"));
        amountValue.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
        amountContainer.Content = amountValue;
        grid.Children.Add(amountContainer);

        // From account
        var fromContainer = new ExtendedContentView();
        Grid.SetColumn(fromContainer, 0);
        Grid.SetColumnSpan(fromContainer, 4);
        Grid.SetRow(fromContainer, 2);
        // This card and those below it omit the top edge (1,0,1,1), since the bottom edge of the
        // card above already draws that line; a full border would double it to 2 units.
        fromContainer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        fromContainer.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        fromContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        var fromAccount = new AccountControl();
        fromAccount.SetBinding(AccountControl.LabelTextProperty, Translate("stored_transfers_list_from"));
        fromAccount.SetBinding(AccountControl.NameTextProperty, new Binding("Item.BankAccountDebit.Name"));
        fromAccount.SetBinding(AccountControl.AccountTextProperty, new Binding("FromAccountDescription"));
        fromAccount.SetValue(AccountControl.BackgroundColorProperty, FindResource("White"));
        fromContainer.Content = fromAccount;
        grid.Children.Add(fromContainer);

        // To account
        var toContainer = new ExtendedContentView();
        Grid.SetColumn(toContainer, 0);
        Grid.SetColumnSpan(toContainer, 4);
        Grid.SetRow(toContainer, 3);
        // Thickness(1, 0) gives left and right edges only. No bottom edge is drawn, because the
        // verification card directly below supplies the closing line when it is shown.
        toContainer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0));
        toContainer.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        toContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        // When HasVerificationOfPayee matches False, the verification card is hidden. The trigger
        // then restores the bottom edge so the target account card still closes before the
        // statement card.
        var noVerificationTrigger = new DataTrigger(typeof(ExtendedContentView))
        {
            Binding = new Binding("HasVerificationOfPayee"),
            Value = "False"
        };
        noVerificationTrigger.Setters.Add(new Setter
        {
            Property = ExtendedContentView.BorderThicknessProperty,
            Value = new Thickness(1, 0, 1, 1)
        });
        toContainer.Triggers.Add(noVerificationTrigger);
        var toAccount = new AccountControl();
        toAccount.SetBinding(AccountControl.LabelTextProperty, Translate("account_detail_transaction_detail_to"));
        toAccount.SetBinding(AccountControl.NameTextProperty, new Binding("Item.BankAccountCredit.Name"));
        toAccount.SetBinding(AccountControl.AccountTextProperty, new Binding("Item.BankAccountCredit.BankAccountNumber", converter: FindResource("IbanAccountToStringConverter") as IValueConverter));
        toAccount.SetValue(AccountControl.BackgroundColorProperty, FindResource("White"));
        toContainer.Content = toAccount;
        grid.Children.Add(toContainer);

        // Verification of payee
        var verificationContainer = new ExtendedContentView();
        Grid.SetColumn(verificationContainer, 0);
        Grid.SetColumnSpan(verificationContainer, 4);
        Grid.SetRow(verificationContainer, 4);
        // Shown only when HasVerificationOfPayee is true. The -4 top margin pulls it up to overlap
        // the target account card, so the two read as one block, and its bottom edge closes that
        // block.
        verificationContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasVerificationOfPayee"));
        verificationContainer.Margin = new Thickness(0, -4, 0, 0);
        verificationContainer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        verificationContainer.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        verificationContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        var verification = new BeneficiaryVerificationControl();
        verification.SetBinding(BeneficiaryVerificationControl.BeneficiaryVerificationProperty, new Binding("Item.BeneficiaryVerificationInfo"));
        // This command binds to the entry's own context, not through the ancestor lookup used by
        // the header taps.
        verification.SetBinding(BeneficiaryVerificationControl.MoreInfoCommandProperty, new Binding("BeneficiaryVerificationMoreInfoCommand"));
        // ShowMessage is a fixed value, not bound, so every verification card built here shows its
        // message.
        verification.SetValue(BeneficiaryVerificationControl.ShowMessageProperty, true);
        verification.Margin = new Thickness(12, 0, 12, 12);
        verificationContainer.Content = verification;
        grid.Children.Add(verificationContainer);

        // Statement
        var statementContainer = new ExtendedContentView();
        Grid.SetColumn(statementContainer, 0);
        Grid.SetColumnSpan(statementContainer, 4);
        Grid.SetRow(statementContainer, 5);
        statementContainer.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        statementContainer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        statementContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        var statementValue = new LabelValueControl();
        statementValue.SetBinding(LabelValueControl.LabelTextProperty, Translate("stored_transfers_list_statement"));
        statementValue.SetBinding(LabelValueControl.ValueTextProperty, new Binding("Item.Statement", converter: FindResource("StatementToStringConverter") as IValueConverter));
        statementValue.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
        // Word wrap lets a long statement grow the row height instead of being cut to one line.
        statementValue.SetValue(LabelValueControl.LineBreakModeProperty, LineBreakMode.WordWrap);
        statementContainer.Content = statementValue;
        grid.Children.Add(statementContainer);

        // Execution date
        var executionDateContainer = new ExtendedContentView();
        Grid.SetColumn(executionDateContainer, 0);
        Grid.SetColumnSpan(executionDateContainer, 4);
        Grid.SetRow(executionDateContainer, 6);
        executionDateContainer.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        executionDateContainer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        executionDateContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        var executionDateValue = new LabelValueControl();
        executionDateValue.SetBinding(LabelValueControl.LabelTextProperty, Translate("stored_transfers_list_execution_date"));
        // The execution date uses a ready-made description property, while the creation date below
        // formats a raw date through a converter.
        executionDateValue.SetBinding(LabelValueControl.ValueTextProperty, new Binding("ExecutionDateDescription"));
        executionDateValue.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
        executionDateContainer.Content = executionDateValue;
        grid.Children.Add(executionDateContainer);

        // Creation date
        var creationDateContainer = new ExtendedContentView();
        Grid.SetColumn(creationDateContainer, 0);
        Grid.SetColumnSpan(creationDateContainer, 4);
        Grid.SetRow(creationDateContainer, 7);
        creationDateContainer.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        creationDateContainer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        // Rounding only the bottom corners closes the card stack whose top corners the amount card
        // rounded; together the rows form one rounded card from row 1 to row 7.
        creationDateContainer.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));
        creationDateContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        var creationDateValue = new LabelValueControl();
        creationDateValue.SetBinding(LabelValueControl.LabelTextProperty, Translate("stored_transfers_list_creation_date"));
        // The "ShowTime" parameter is passed to DateTimeToStringConverter with Item.DateCreation.
        creationDateValue.SetBinding(LabelValueControl.ValueTextProperty, new Binding("Item.DateCreation", converter: FindResource("DateTimeToStringConverter") as IValueConverter, converterParameter: "ShowTime"));
        creationDateValue.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
        creationDateContainer.Content = creationDateValue;
        grid.Children.Add(creationDateContainer);

        return grid;
    }

    /// <summary>
    /// Builds the localization markup extension in code and asks it for its binding, with null as
    /// the service provider since there is no XAML context. Callers apply the result with
    /// SetBinding, so the text follows the localization source rather than being read once.
    /// </summary>
    private static BindingBase Translate(string key)
    {
        return new TranslateExtension { Text = key }.ProvideValue(null);
    }

    private static Binding AncestorViewModelBinding(string path)
    {
        // FindAncestorBindingContext walks up the visual tree to the first element whose
        // BindingContext is a TransfersToSignViewModel and reads the path from that object. If no
        // such ancestor exists, the binding has no source and the command stays unset.
        return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(TransfersToSignViewModel)));
    }

    /// <summary>
    /// Lookup order is this dictionary first, then application resources, and finally null. For
    /// example, a key such as "Neutral-200" that is only defined at application level is found in
    /// the second step. Callers cast with "as", so a missing converter key leaves the binding
    /// without a converter.
    /// </summary>
    private object FindResource(string key)
    {
        if (TryGetValue(key, out var value))
        {
            return value;
        }

        // The null check on Application.Current lets the template be built when no application
        // instance exists; only the local dictionary is searched in that case.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        return null;
    }
}
