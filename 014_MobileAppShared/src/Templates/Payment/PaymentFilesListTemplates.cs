/*
 * Builds in code the visual tree for one payment file entry: a bordered card holding a grid with a
 * selection image, a description label, a delete button and, below them, a PaymentFileControl for
 * the file itself. Colours, fonts, styles and converters are fetched from the application's
 * resources by key through FindResource. Every tap is routed through CreateTap to a command on the
 * nearest ancestor whose binding context is a PaymentFilesActionViewModel. Each call to
 * LoadDataTemplate creates a new, separate tree.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Payment;
using MobileApp.Shared.ViewModels.Payment;

namespace MobileApp.Shared.Templates.Payment
{
    public partial class PaymentFilesListTemplates : ResourceDictionary
    {
        private sealed partial class PaymentFileItemTemplate
        {
            /// <summary>
            /// Returns the outer card view; the bindings inside resolve against the card's binding
            /// context, which is expected to expose IsSelected, Description,
            /// AccessibilityDescription and Item.HashedId.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var extendedContentView = new ExtendedContentView();
                // Values set through FindResource are read once here and are null when the key is
                // missing; the tints set with SetDynamicResource further down instead follow later
                // changes to their resource.
                extendedContentView.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
                extendedContentView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1));
                extendedContentView.Margin = new Thickness(0, 12, 0, 12);
                extendedContentView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));

                var grid = new Grid
                {
                    Padding = new Thickness(18),
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                grid.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));
                // The three columns give the selection image and the delete button their natural
                // width, and the star column lets the description take all the width left between
                // them.
                grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

                var selectionImage = new TintedImage();
                Grid.SetRow(selectionImage, 0);
                Grid.SetColumn(selectionImage, 0);
                // The image source follows IsSelected through the converter, so the radio-style
                // image changes whenever the selection state changes.
                selectionImage.SetBinding(Image.SourceProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedToRadioButtonImageSourceConverter")));
                selectionImage.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
                selectionImage.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
                selectionImage.SetBinding(SemanticProperties.HintProperty, CreateTranslation("accessibility_double_tap"));
                // The spoken description joins the converted selection state with the item's own
                // accessibility text, for example a selection phrase followed by the file
                // description.
                var selectionDescription = new MultiBinding
                {
                    Converter = (IMultiValueConverter)FindResource("StringConcatenateMultiValueConverter")
                };
                selectionDescription.Bindings.Add(new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedToAccessibilityDescriptionConverter")));
                selectionDescription.Bindings.Add(new Binding("AccessibilityDescription"));
                selectionImage.SetBinding(SemanticProperties.DescriptionProperty, selectionDescription);
                // The image and the label share the same toggle command, so tapping either one
                // changes the selection.
                selectionImage.GestureRecognizers.Add(CreateTap("ToggleSelectionCommand"));
                grid.Children.Add(selectionImage);

                var descriptionLabel = new Label
                {
                    FontSize = 15,
                    Margin = new Thickness(10, 4, 0, 0)
                };
                Grid.SetRow(descriptionLabel, 0);
                Grid.SetColumn(descriptionLabel, 1);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                descriptionLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
                descriptionLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
                descriptionLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
                descriptionLabel.SetBinding(SemanticProperties.DescriptionProperty, new Binding("AccessibilityDescription"));
                descriptionLabel.GestureRecognizers.Add(CreateTap("ToggleSelectionCommand"));
                grid.Children.Add(descriptionLabel);

                var deleteButton = new ContentView
                {
                    Margin = new Thickness(2, 0, 0, 0),
                    Padding = new Thickness(8, 4, 0, 4)
                };
                Grid.SetRow(deleteButton, 0);
                Grid.SetColumn(deleteButton, 2);
                deleteButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
                deleteButton.SetBinding(SemanticProperties.HintProperty, CreateTranslation("accessibility_double_tap"));
                var deleteDescription = new MultiBinding
                {
                    Converter = (IMultiValueConverter)FindResource("StringConcatenateMultiValueConverter")
                };
                deleteDescription.Bindings.Add(new Binding("AccessibilityDescription"));
                // A binding with path "." on a string source yields that string itself; the
                // localized delete text is read once, when the template is built, and is appended
                // after the item's description.
                deleteDescription.Bindings.Add(new Binding(".", source: AppResources.accessibility_delete));
                deleteButton.SetBinding(SemanticProperties.DescriptionProperty, deleteDescription);
                deleteButton.GestureRecognizers.Add(CreateTap("DeleteCommand"));

                var deleteIcon = new TintedImage
                {
                    Source = ImageSource.FromFile("icon_trash"),
                    WidthRequest = 20,
                    HeightRequest = 20
                };
                deleteIcon.SetDynamicResource(TintedImage.TintColorProperty, "Error-600");
                deleteButton.Content = deleteIcon;
                grid.Children.Add(deleteButton);

                // Spans all three columns in the second row, so the file preview sits under the
                // header row at full width, with its PaymentFile bound to the whole binding
                // context.
                var paymentFileControl = new PaymentFileControl
                {
                    Margin = new Thickness(0, 18, 2, 0)
                };
                Grid.SetColumn(paymentFileControl, 0);
                Grid.SetColumnSpan(paymentFileControl, 3);
                Grid.SetRow(paymentFileControl, 1);
                paymentFileControl.SetBinding(PaymentFileControl.PaymentFileProperty, new Binding("."));
                paymentFileControl.GestureRecognizers.Add(CreateTap("ViewCommand"));
                grid.Children.Add(paymentFileControl);

                extendedContentView.Content = grid;
                return extendedContentView;
            }

            /// <summary>
            /// The command is looked up by path on the ancestor view model, not on the item, while
            /// the parameter comes from the item's Item.HashedId, so one view model command can
            /// tell which file was tapped.
            /// </summary>
            private static TapGestureRecognizer CreateTap(string commandPath)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Item.HashedId"));
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(PaymentFilesActionViewModel))));
                return tapGestureRecognizer;
            }

            private static BindingBase CreateTranslation(string text)
            {
                // Asks the translate extension directly for its binding, with no service provider,
                // so the text can be bound like any other property.
                return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = text }).ProvideValue(null);
            }

            private static object FindResource(string key)
            {
                // Falls back to null both when no application is running yet and when the key is
                // absent, so callers receive null rather than an exception.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                return null;
            }
        }
    }
}
