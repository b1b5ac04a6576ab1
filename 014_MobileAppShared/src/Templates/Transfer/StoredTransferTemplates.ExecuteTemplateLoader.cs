/*
 * Builds in code the visual card for one stored transfer awaiting execution: a four-column header
 * row with a selection image, the description and edit and delete tap targets, then bordered
 * label/value rows and a bound list of signatures. LoadDataTemplate assembles the grid, using
 * CreateRowContainer for each bordered row, CreateTapGesture for every tap target and Translate
 * for localized labels. Data bindings resolve against each item's binding context. Commands
 * resolve against the nearest ancestor whose binding context is a TransfersToExecuteViewModel.
 * Every static resource goes through FindResource, which reads the root dictionary first and then
 * the application resources.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.BankAccount;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Transfer.StoredTransfer;

namespace MobileApp.Shared.Templates.Transfer;

public partial class StoredTransferTemplates : ResourceDictionary
{
    private sealed partial class ExecuteTemplateLoader
    {
        /// <summary>
        /// Returns a new Grid on each call, so every list item gets its own element tree. Each
        /// resource is looked up once while the tree is built, except the selection tint, which is
        /// a dynamic resource.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var grid = new Grid
            {
                RowSpacing = 0d,
                ColumnSpacing = 0d
            };
            // The "CollectionItem" style is applied before Padding is set, so this explicit
            // padding wins over any padding the style sets.
            grid.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));
            grid.Padding = new Thickness(16d, 24d, 16d, 1d);
            // Eight auto-height rows, 0 to 7: the header, amount, from, to, statement, execution
            // date, signatures and creation date.
            for (int row = 0; row < 8; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            // Column 1 is the only star column, so the description takes the width left over after
            // the selection image and the edit and delete targets.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var selectionImage = new TintedImage();
            Grid.SetRow(selectionImage, 0);
            Grid.SetColumn(selectionImage, 0);
            selectionImage.SetBinding(Image.SourceProperty, new Binding("IsSelected",
                converter: (IValueConverter)FindResource("IsSelectedToRadioButtonImageSourceConverter")));
            // Bound as a dynamic resource, so the tint follows later changes to "Primary-600",
            // unlike the colours fixed here by FindResource.
            selectionImage.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
            selectionImage.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            selectionImage.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
            // The spoken description joins the converted IsSelected text with
            // AccessibilityDescription through the concatenating converter, so screen readers hear
            // the selection state before the item text.
            selectionImage.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("StringConcatenateMultiValueConverter"),
                Bindings =
                {
                    new Binding("IsSelected",
                        converter: (IValueConverter)FindResource("IsSelectedToAccessibilityDescriptionConverter")),
                    new Binding("AccessibilityDescription")
                }
            });
            // The image and the description label both get this gesture, so a tap on either one
            // runs the same toggle with the item's HashedId.
            selectionImage.GestureRecognizers.Add(CreateTapGesture("ToggleSelectionCommand", "Item.HashedId"));
            grid.Children.Add(selectionImage);

            var descriptionLabel = new Label();
            Grid.SetRow(descriptionLabel, 0);
            Grid.SetColumn(descriptionLabel, 1);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
            descriptionLabel.FontSize = 15d;
            descriptionLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
            descriptionLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
            descriptionLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            descriptionLabel.Margin = new Thickness(10d, 4d, 0d, 0d);
            descriptionLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            descriptionLabel.SetBinding(SemanticProperties.DescriptionProperty, new Binding("AccessibilityDescription"));
            descriptionLabel.GestureRecognizers.Add(CreateTapGesture("ToggleSelectionCommand", "Item.HashedId"));
            grid.Children.Add(descriptionLabel);

            var editContainer = new ContentView();
            Grid.SetRow(editContainer, 0);
            Grid.SetColumn(editContainer, 2);
            editContainer.Margin = new Thickness(2d, 0d);
            editContainer.Padding = new Thickness(8d, 4d);
            editContainer.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            editContainer.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
            // The "." path binds to the source object itself, so the second part is the
            // AppResources string read when this template is built.
            editContainer.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("StringConcatenateMultiValueConverter"),
                Bindings =
                {
                    new Binding("AccessibilityDescription"),
                    new Binding(".", source: AppResources.accessibility_edit)
                }
            });
            // Edit passes the whole Item as its parameter, while toggle and delete pass only
            // Item.HashedId.
            editContainer.GestureRecognizers.Add(CreateTapGesture("EditCommand", "Item"));

            var editImage = new TintedImage();
            // The pen is shown only as the converter decides from Item.Currency and the parameter
            // "EUR". The surrounding container and its tap gesture stay in place either way.
            editImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("Item.Currency",
                converter: (IValueConverter)FindResource("ValueIsParameterConverter"),
                converterParameter: "EUR"));
            editImage.WidthRequest = 20d;
            editImage.HeightRequest = 20d;
            editImage.Source = ImageSource.FromFile("icon_pen");
            editImage.SetValue(TintedImage.TintColorProperty, FindResource("Neutral-900"));
            editContainer.Content = editImage;
            grid.Children.Add(editContainer);

            var deleteContainer = new ContentView();
            Grid.SetRow(deleteContainer, 0);
            Grid.SetColumn(deleteContainer, 3);
            deleteContainer.Margin = new Thickness(2d, 0d, 0d, 0d);
            deleteContainer.Padding = new Thickness(8d, 4d, 0d, 4d);
            deleteContainer.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            deleteContainer.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
            deleteContainer.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("StringConcatenateMultiValueConverter"),
                Bindings =
                {
                    new Binding("AccessibilityDescription"),
                    new Binding(".", source: AppResources.accessibility_delete)
                }
            });
            // Delete gets its own gesture, bound by the same ancestor lookup as edit and toggle.
            deleteContainer.GestureRecognizers.Add(CreateTapGesture("DeleteCommand", "Item.HashedId"));

            var deleteImage = new TintedImage();
            deleteImage.Source = ImageSource.FromFile("icon_trash");
            deleteImage.SetValue(TintedImage.TintColorProperty, FindResource("Error-600"));
            deleteImage.WidthRequest = 20d;
            deleteImage.HeightRequest = 20d;
            deleteContainer.Content = deleteImage;
            grid.Children.Add(deleteContainer);

            var amountControl = new LabelValueControl();
            amountControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("stored_transfers_list_amount"));
            amountControl.SetBinding(LabelValueControl.ValueTextProperty, new Binding("AmountDescription"));
            amountControl.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
            // The amount row draws all four border edges and takes the 16-unit gap that separates
            // the bordered block from the header.
            var amountContainer = CreateRowContainer(1, new Thickness(1d), amountControl);
            amountContainer.Margin = new Thickness(0d, 16d, 0d, 0d);
            // Only the top corners are rounded; the creation-date row rounds the bottom ones, so
            // rows 1 to 7 read as one card.
            amountContainer.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8d, 8d, 0d, 0d));
            grid.Children.Add(amountContainer);

            var fromAccountControl = new AccountControl();
            fromAccountControl.SetBinding(AccountControl.LabelTextProperty, Translate("stored_transfers_list_from"));
            fromAccountControl.SetBinding(AccountControl.NameTextProperty, new Binding("Item.BankAccountDebit.Name"));
            fromAccountControl.SetBinding(AccountControl.AccountTextProperty, new Binding("FromAccountDescription"));
            fromAccountControl.SetValue(AccountControl.BackgroundColorProperty, FindResource("White"));
            grid.Children.Add(CreateRowContainer(2, new Thickness(1d), fromAccountControl));

            var toAccountControl = new AccountControl();
            toAccountControl.SetBinding(AccountControl.LabelTextProperty, Translate("account_detail_transaction_detail_to"));
            toAccountControl.SetBinding(AccountControl.NameTextProperty, new Binding("Item.BankAccountCredit.Name"));
            toAccountControl.SetBinding(AccountControl.AccountTextProperty, new Binding("Item.BankAccountCredit.BankAccountNumber",
                converter: (IValueConverter)FindResource("IbanAccountToStringConverter")));
            toAccountControl.SetValue(AccountControl.BackgroundColorProperty, FindResource("White"));
            // From here on, the bordered rows set their top border to 0, so the bottom edge of the
            // row above serves as the divider.
            grid.Children.Add(CreateRowContainer(3, new Thickness(1d, 0d, 1d, 1d), toAccountControl));

            var statementControl = new LabelValueControl();
            statementControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("stored_transfers_list_statement"));
            statementControl.SetBinding(LabelValueControl.ValueTextProperty, new Binding("Item.Statement",
                converter: (IValueConverter)FindResource("StatementToStringConverter")));
            statementControl.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
            statementControl.SetValue(LabelValueControl.LineBreakModeProperty, LineBreakMode.WordWrap);
            grid.Children.Add(CreateRowContainer(4, new Thickness(1d, 0d, 1d, 1d), statementControl));

            var executionDateControl = new LabelValueControl();
            executionDateControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("stored_transfers_list_execution_date"));
            executionDateControl.SetBinding(LabelValueControl.ValueTextProperty, new Binding("ExecutionDateDescription"));
            executionDateControl.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
            grid.Children.Add(CreateRowContainer(5, new Thickness(1d, 0d, 1d, 1d), executionDateControl));

            // Spans all four columns in row 6 and creates one
            // "StoredTransferSignatureDataTemplate" item for each entry in Signatures, between the
            // execution date and creation date rows.
            var signaturesLayout = new StackLayout();
            Grid.SetColumn(signaturesLayout, 0);
            Grid.SetColumnSpan(signaturesLayout, 4);
            Grid.SetRow(signaturesLayout, 6);
            signaturesLayout.Spacing = 0d;
            signaturesLayout.Orientation = StackOrientation.Vertical;
            signaturesLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            signaturesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Signatures"));
            signaturesLayout.SetValue(BindableLayout.ItemTemplateProperty, FindResource("StoredTransferSignatureDataTemplate"));
            grid.Children.Add(signaturesLayout);

            var creationDateControl = new LabelValueControl();
            creationDateControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("stored_transfers_list_creation_date"));
            creationDateControl.SetBinding(LabelValueControl.ValueTextProperty, new Binding("Item.DateCreation",
                converter: (IValueConverter)FindResource("DateTimeToStringConverter")));
            creationDateControl.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
            // The last row takes the bottom corner radius that closes the card.
            var creationDateContainer = CreateRowContainer(7, new Thickness(1d, 0d, 1d, 1d), creationDateControl);
            creationDateContainer.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0d, 0d, 8d, 8d));
            grid.Children.Add(creationDateContainer);

            return grid;
        }

        /// <summary>
        /// Places content in the given row across all four columns inside a bordered, white
        /// ExtendedContentView. The caller chooses which border edges to draw.
        /// </summary>
        private ExtendedContentView CreateRowContainer(int row, Thickness borderThickness, View content)
        {
            var container = new ExtendedContentView();
            Grid.SetColumn(container, 0);
            Grid.SetColumnSpan(container, 4);
            Grid.SetRow(container, row);
            container.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
            container.SetValue(ExtendedContentView.BorderThicknessProperty, borderThickness);
            container.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
            container.SetValue(ContentView.ContentProperty, content);
            return container;
        }

        /// <summary>
        /// Builds a tap gesture whose parameter binds to parameterPath on the element's own binding
        /// context. Its command binds to commandPath on the nearest ancestor whose binding context
        /// is a TransfersToExecuteViewModel.
        /// </summary>
        private static TapGestureRecognizer CreateTapGesture(string commandPath, string parameterPath)
        {
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(parameterPath));
            // A relative source is needed because the item's binding context holds the data. The
            // commands live on the list's view model further up the visual tree.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext,
                    typeof(TransfersToExecuteViewModel))));
            return tapGesture;
        }

        /// <summary>
        /// Returns the binding that TranslateExtension produces for the key. Passing null as the
        /// service provider means the extension is used outside XAML parsing.
        /// </summary>
        private static BindingBase Translate(string key)
        {
            return new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Looks a key up in the local dictionary first, so a local entry overrides an
        /// application-level entry with the same name.
        /// </summary>
        private object FindResource(string key)
        {
            // The local lookup is skipped when root is not a ResourceDictionary.
            if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
            {
                return value;
            }
            // Used when the key is not found locally. If Application.Current is null, this lookup
            // is skipped too.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            // A missing key throws here and stops the template from building, rather than leaving
            // a property unset.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
