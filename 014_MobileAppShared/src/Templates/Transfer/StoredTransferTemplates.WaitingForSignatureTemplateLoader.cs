/*
 * Builds, in code, the item view for a stored transfer that is waiting for signature: an
 * eight-row, three-column grid with a selection radio image, a description and a delete icon on
 * top, then bordered amount, signature, account, statement and date sections. LoadDataTemplate
 * composes the grid, and small factory helpers build each bordered section, label/value pair,
 * account block and tap gesture. Styles, colors, fonts and converters come from FindResource, and
 * labels come from Translate. The item's binding context supplies the data, and commands are taken
 * from the enclosing TransfersWaitingForSignatureViewModel.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.BankAccount;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Transfer.StoredTransfer;
using System;

namespace MobileApp.Shared.Templates.Transfer;

public partial class StoredTransferTemplates : ResourceDictionary
{
    private sealed partial class WaitingForSignatureTemplateLoader
    {
        internal object LoadDataTemplate()
        {
            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            grid.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));
            grid.Padding = new Thickness(16, 24, 16, 1);
            // Every row is Auto-sized, so each row is as tall as its content, and an empty
            // signatures list collapses row 2 to zero height.
            for (int rowIndex = 0; rowIndex < 8; rowIndex++)
            {
                grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            }
            // Column 1 (Star) takes the remaining width between the two Auto columns, and the
            // description text expands into it.
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

            var selectionImage = new TintedImage();
            Grid.SetRow(selectionImage, 0);
            Grid.SetColumn(selectionImage, 0);
            // The radio image source is derived from IsSelected through a converter, so selection
            // changes on the item swap the image without any code here.
            selectionImage.SetBinding(Image.SourceProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedToRadioButtonImageSourceConverter")));
            selectionImage.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
            AutomationProperties.SetIsInAccessibleTree(selectionImage, true);
            selectionImage.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
            // The spoken description joins the converted selection state with the item's
            // AccessibilityDescription, so screen readers announce both the state and the item.
            selectionImage.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("StringConcatenateMultiValueConverter"),
                Bindings =
                {
                    new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedToAccessibilityDescriptionConverter")),
                    new Binding("AccessibilityDescription")
                }
            });
            // The image and the description label both carry the same toggle gesture, so tapping
            // either one toggles selection for the same item.
            selectionImage.GestureRecognizers.Add(CreateTapGesture("ToggleSelectionCommand"));
            grid.Children.Add(selectionImage);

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
            descriptionLabel.GestureRecognizers.Add(CreateTapGesture("ToggleSelectionCommand"));
            grid.Children.Add(descriptionLabel);

            // The delete button shares row 0, column 1 with the description label and is pushed to
            // the cell's end, so it overlays the right edge of the description cell rather than
            // using column 2.
            var deleteButton = new ContentView();
            Grid.SetRow(deleteButton, 0);
            Grid.SetColumn(deleteButton, 1);
            deleteButton.HorizontalOptions = LayoutOptions.End;
            deleteButton.Margin = new Thickness(2, 0, 0, 0);
            deleteButton.Padding = new Thickness(8, 4, 0, 4);
            AutomationProperties.SetIsInAccessibleTree(deleteButton, true);
            deleteButton.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
            // The second binding uses path "." on the localized delete string, which is read once
            // when the template is built, and that text is appended after the item's own
            // description.
            deleteButton.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("StringConcatenateMultiValueConverter"),
                Bindings =
                {
                    new Binding("AccessibilityDescription"),
                    new Binding(".", source: AppResources.accessibility_delete)
                }
            });
            deleteButton.GestureRecognizers.Add(CreateTapGesture("DeleteCommand"));
            var trashImage = new TintedImage
            {
                Source = ImageSource.FromFile("icon_trash")
            };
            trashImage.SetValue(TintedImage.TintColorProperty, FindResource("Error-600"));
            trashImage.WidthRequest = 20;
            trashImage.HeightRequest = 20;
            deleteButton.Content = trashImage;
            grid.Children.Add(deleteButton);

            // The amount section spans only columns 0–1 and keeps a full 1-unit border with
            // rounded top corners, which makes it the top cap of the stacked card.
            var amountSection = CreateBorderedSection(1, 2, new Thickness(1), CreateLabelValue("stored_transfers_list_amount", new Binding("AmountDescription")));
            amountSection.Margin = new Thickness(0, 16, 0, 0);
            amountSection.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
            grid.Children.Add(amountSection);

            // Row 2 repeats StoredTransferSignatureDataTemplate once per entry in the item's
            // Signatures collection, across all three columns.
            var signaturesLayout = new StackLayout();
            Grid.SetColumn(signaturesLayout, 0);
            Grid.SetColumnSpan(signaturesLayout, 3);
            Grid.SetRow(signaturesLayout, 2);
            signaturesLayout.Spacing = 0;
            signaturesLayout.Orientation = StackOrientation.Vertical;
            signaturesLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            signaturesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Signatures"));
            signaturesLayout.SetValue(BindableLayout.ItemTemplateProperty, FindResource("StoredTransferSignatureDataTemplate"));
            grid.Children.Add(signaturesLayout);

            // Rows 3–7 use a top border of 0 so that each section's top edge lies against the
            // bottom border of the one above, which avoids doubled 2-unit lines.
            grid.Children.Add(CreateBorderedSection(3, 3, new Thickness(1, 0, 1, 1), CreateAccount(
                "stored_transfers_list_from",
                new Binding("Item.BankAccountDebit.Name"),
                new Binding("FromAccountDescription"))));

            grid.Children.Add(CreateBorderedSection(4, 3, new Thickness(1, 0, 1, 1), CreateAccount(
                "account_detail_transaction_detail_to",
                new Binding("Item.BankAccountCredit.Name"),
                new Binding("Item.BankAccountCredit.BankAccountNumber", converter: (IValueConverter)FindResource("IbanAccountToStringConverter")))));

            var statementValue = CreateLabelValue("stored_transfers_list_statement", new Binding("Item.Statement", converter: (IValueConverter)FindResource("StatementToStringConverter")));
            statementValue.SetValue(LabelValueControl.LineBreakModeProperty, LineBreakMode.WordWrap);
            grid.Children.Add(CreateBorderedSection(5, 3, new Thickness(1, 0, 1, 1), statementValue));

            grid.Children.Add(CreateBorderedSection(6, 3, new Thickness(1, 0, 1, 1), CreateLabelValue("stored_transfers_list_execution_date", new Binding("ExecutionDateDescription"))));

            var creationDateSection = CreateBorderedSection(7, 3, new Thickness(1, 0, 1, 1), CreateLabelValue("stored_transfers_list_creation_date", new Binding("Item.DateCreation", converter: (IValueConverter)FindResource("DateTimeToStringConverter"))));
            // Only the last section gets bottom-rounded corners, and together with the amount
            // section's top rounding this closes the card shape from row 1 to row 7.
            creationDateSection.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));
            grid.Children.Add(creationDateSection);

            return grid;
        }

        /// <summary>
        /// Places a white, Neutral-200-bordered ExtendedContentView at column 0 of the given row,
        /// spanning columnSpan columns, and wraps the supplied content. The caller sets the margins
        /// and corner radius.
        /// </summary>
        private ExtendedContentView CreateBorderedSection(int row, int columnSpan, Thickness borderThickness, View content)
        {
            var section = new ExtendedContentView();
            Grid.SetColumn(section, 0);
            Grid.SetColumnSpan(section, columnSpan);
            Grid.SetRow(section, row);
            section.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
            section.SetValue(ExtendedContentView.BorderThicknessProperty, borderThickness);
            section.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
            section.Content = content;
            return section;
        }

        /// <summary>
        /// Pairs a translated caption with a caller-supplied value binding, which may carry its own
        /// converter, as with the statement and creation date.
        /// </summary>
        private LabelValueControl CreateLabelValue(string labelKey, BindingBase valueBinding)
        {
            var labelValue = new LabelValueControl();
            labelValue.SetBinding(LabelValueControl.LabelTextProperty, Translate(labelKey));
            labelValue.SetBinding(LabelValueControl.ValueTextProperty, valueBinding);
            labelValue.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
            return labelValue;
        }

        /// <summary>
        /// Builds a three-part account block from a translated caption, a name binding and an
        /// account-text binding. The debit side binds a preformatted description, while the credit
        /// side formats the raw account number with IbanAccountToStringConverter.
        /// </summary>
        private AccountControl CreateAccount(string labelKey, BindingBase nameBinding, BindingBase accountBinding)
        {
            var account = new AccountControl();
            account.SetBinding(AccountControl.LabelTextProperty, Translate(labelKey));
            account.SetBinding(AccountControl.NameTextProperty, nameBinding);
            account.SetBinding(AccountControl.AccountTextProperty, accountBinding);
            account.SetValue(AccountControl.BackgroundColorProperty, FindResource("White"));
            return account;
        }

        /// <summary>
        /// The command parameter binds to Item.HashedId on the item's own context, while the
        /// command itself is looked up by path on the nearest ancestor whose binding context is a
        /// TransfersWaitingForSignatureViewModel. One list-level command can therefore act on
        /// whichever item was tapped.
        /// </summary>
        private static TapGestureRecognizer CreateTapGesture(string commandPath)
        {
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Item.HashedId"));
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                commandPath,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(TransfersWaitingForSignatureViewModel))));
            return tapGesture;
        }

        /// <summary>
        /// TranslateExtension is created directly and given no service provider. Its result is
        /// applied as a binding, so captions are bound to the localization resource rather than
        /// copied as fixed text.
        /// </summary>
        private static BindingBase Translate(string key) =>
            new TranslateExtension { Text = key }.ProvideValue(null);

        /// <summary>
        /// Looks up the key first in root when root is a ResourceDictionary, then in the
        /// application-wide resources, and otherwise returns null. A missing key therefore passes
        /// null on to the style, color or converter that requested it.
        /// </summary>
        private object FindResource(string key)
        {
            if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
