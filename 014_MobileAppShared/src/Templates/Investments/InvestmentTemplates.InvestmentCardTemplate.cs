/*
 * Builds in code the visual tree for one investment card. The top row has an icon, a formatted
 * investment number and a settings icon. Below it sit a centred balance, an upper-case type
 * description, profit/loss and performance figures, and a create-order button. Text, visibility
 * and colours bind to the card's own binding context, while the settings and create-order commands
 * bind to the nearest ancestor whose binding context is an InvestmentOverviewViewModel. Colours,
 * fonts, converters and the button style are looked up by key through GetResource, which checks
 * `root` and then the application resources.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using LocalizationResourceManager.Maui;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Investments;

namespace MobileApp.Shared.Templates.Investments;

public partial class InvestmentTemplates : global::Microsoft.Maui.Controls.ResourceDictionary {
    private sealed partial class brl {
        /// <summary>
        /// Each call creates and returns a new card tree, so items never share element instances.
        /// Any GetResource key that cannot be found throws here, while the card is being built.
        /// </summary>
        internal object LoadDataTemplate() {
            var card = new ExtendedContentView();
            // Only the top corners are rounded and the bottom border thickness is zero, so the
            // card draws no bottom edge line.
            card.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
            card.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
            card.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
            card.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 1, 1, 0));

            var grid = new Grid {
                RowSpacing = 2,
                ColumnSpacing = 4,
                Margin = new Thickness(12)
            };
            // Rows are auto-sized. Row 0 is the header, row 1 the balance, row 2 the type, row 3
            // the profit/loss and performance figures, and row 4 the button. Of the columns, only
            // the middle one is star-sized, so the number label takes the width left over between
            // the icon and the settings column.
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

            var investmentIcon = new TintedImage();
            Grid.SetRow(investmentIcon, 0);
            Grid.SetColumn(investmentIcon, 0);
            investmentIcon.Source = ImageSource.FromFile("icon_investment");
            investmentIcon.SetValue(TintedImage.TintColorProperty, GetResource("Neutral-600"));
            investmentIcon.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(investmentIcon);

            var numberLabel = new Label();
            Grid.SetRow(numberLabel, 0);
            Grid.SetColumn(numberLabel, 1);
            // InvestmentNumber is shown through InvestmentNumberConverter rather than as its raw
            // value.
            numberLabel.SetBinding(Label.TextProperty, new Binding("InvestmentNumber", converter: (IValueConverter)GetResource("InvestmentNumberConverter")));
            numberLabel.SetValue(Label.TextColorProperty, GetResource("Neutral-600"));
            numberLabel.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
            numberLabel.FontSize = 12;
            numberLabel.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(numberLabel);

            // This 50 by 50 rectangle spans rows 0 to 3 at the end of column 2 and carries its own
            // tap recogniser, which gives the settings action a larger touch area than the icon.
            // It is added before the icon, so the icon is layered above it.
            var settingsArea = new Rectangle();
            Grid.SetRow(settingsArea, 0);
            Grid.SetRowSpan(settingsArea, 4);
            Grid.SetColumn(settingsArea, 2);
            settingsArea.HeightRequest = 50;
            settingsArea.WidthRequest = 50;
            settingsArea.HorizontalOptions = LayoutOptions.End;
            settingsArea.VerticalOptions = LayoutOptions.Start;
            var settingsAreaTap = new TapGestureRecognizer();
            // FindAncestorBindingContext walks up the visual tree to the first ancestor whose
            // BindingContext is an InvestmentOverviewViewModel. The command comes from there
            // rather than from the card's own item context.
            settingsAreaTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowSettingsCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(InvestmentOverviewViewModel))));
            settingsArea.GestureRecognizers.Add(settingsAreaTap);
            grid.Children.Add(settingsArea);

            var settingsIcon = new TintedImage();
            Grid.SetRow(settingsIcon, 0);
            Grid.SetColumn(settingsIcon, 2);
            settingsIcon.Source = ImageSource.FromFile("icon_settings");
            // Unlike the other colours, this tint is a dynamic resource, so it follows later
            // changes to "Primary-600". The others are read once, when the card is built.
            settingsIcon.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
            settingsIcon.HorizontalOptions = LayoutOptions.End;
            settingsIcon.VerticalOptions = LayoutOptions.Center;
            var settingsIconTap = new TapGestureRecognizer();
            // This binds to the same ShowSettingsCommand as the rectangle, so a tap on either
            // element runs one command.
            settingsIconTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowSettingsCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(InvestmentOverviewViewModel))));
            settingsIcon.GestureRecognizers.Add(settingsIconTap);
            grid.Children.Add(settingsIcon);

            var balanceLabel = new Label();
            Grid.SetRow(balanceLabel, 1);
            Grid.SetColumn(balanceLabel, 0);
            Grid.SetColumnSpan(balanceLabel, 3);
            // DecimalToCurrencyStringWithSymbolConverter formats Balance before display. The label
            // spans all three columns, so it is centred across the full card width.
            balanceLabel.SetBinding(Label.TextProperty, new Binding("Balance", converter: (IValueConverter)GetResource("DecimalToCurrencyStringWithSymbolConverter")));
            balanceLabel.SetValue(Label.TextColorProperty, GetResource("Neutral-900"));
            balanceLabel.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
            balanceLabel.FontSize = 24;
            balanceLabel.Margin = new Thickness(0, 8, 0, 0);
            balanceLabel.HorizontalOptions = LayoutOptions.Center;
            balanceLabel.HorizontalTextAlignment = TextAlignment.Center;
            grid.Children.Add(balanceLabel);

            var typeLabel = new Label();
            Grid.SetRow(typeLabel, 2);
            Grid.SetColumn(typeLabel, 0);
            Grid.SetColumnSpan(typeLabel, 3);
            typeLabel.SetBinding(Label.TextProperty, new Binding("TypeDescription"));
            typeLabel.SetValue(Label.TextColorProperty, GetResource("Neutral-700"));
            typeLabel.SetValue(Label.FontFamilyProperty, GetResource("Mulish-800"));
            typeLabel.FontSize = 10;
            typeLabel.TextTransform = TextTransform.Uppercase;
            typeLabel.Margin = new Thickness(0, 4, 0, 0);
            typeLabel.HorizontalOptions = LayoutOptions.Center;
            typeLabel.HorizontalTextAlignment = TextAlignment.Center;
            grid.Children.Add(typeLabel);

            var profitLossLabel = new Label();
            // Visibility depends on HasValueConverter applied to ProfitLoss. The same source value
            // also drives the text, through InvestmentProfitLossConverter, and the text colour,
            // through InvestmentColorConverter.
            profitLossLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ProfitLoss", converter: (IValueConverter)GetResource("HasValueConverter")));
            Grid.SetRow(profitLossLabel, 3);
            Grid.SetColumn(profitLossLabel, 0);
            Grid.SetColumnSpan(profitLossLabel, 3);
            profitLossLabel.SetBinding(Label.TextProperty, new Binding("ProfitLoss", converter: (IValueConverter)GetResource("InvestmentProfitLossConverter")));
            profitLossLabel.SetBinding(Label.TextColorProperty, new Binding("ProfitLoss", converter: (IValueConverter)GetResource("InvestmentColorConverter")));
            profitLossLabel.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
            profitLossLabel.FontSize = 18;
            profitLossLabel.HorizontalOptions = LayoutOptions.Center;
            profitLossLabel.HorizontalTextAlignment = TextAlignment.Center;
            grid.Children.Add(profitLossLabel);

            var performanceLabel = new Label();
            performanceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PerformancePercentage", converter: (IValueConverter)GetResource("HasValueConverter")));
            // This label takes the same cell as the profit/loss label: row 3 spanning all columns.
            // Its visibility comes separately from its own HasValueConverter binding on
            // PerformancePercentage.
            Grid.SetRow(performanceLabel, 3);
            Grid.SetColumn(performanceLabel, 0);
            Grid.SetColumnSpan(performanceLabel, 3);
            performanceLabel.SetBinding(Label.TextProperty, new Binding("PerformancePercentage", converter: (IValueConverter)GetResource("InvestmentPerformanceConverter")));
            // Both figures share InvestmentColorConverter, so profit/loss and performance are
            // coloured by the same rule applied to each one's own value.
            performanceLabel.SetBinding(Label.TextColorProperty, new Binding("PerformancePercentage", converter: (IValueConverter)GetResource("InvestmentColorConverter")));
            performanceLabel.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
            performanceLabel.FontSize = 18;
            performanceLabel.HorizontalOptions = LayoutOptions.Center;
            performanceLabel.HorizontalTextAlignment = TextAlignment.Center;
            grid.Children.Add(performanceLabel);

            var createOrderButton = new ExtendedButton();
            Grid.SetRow(createOrderButton, 4);
            Grid.SetColumn(createOrderButton, 0);
            Grid.SetColumnSpan(createOrderButton, 3);
            // CanCreateOrder on the item decides whether the button shows. The button's command
            // still comes from the ancestor view model.
            createOrderButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanCreateOrder"));
            createOrderButton.SetValue(VisualElement.StyleProperty, GetResource("PrimaryButtonStyle"));
            createOrderButton.Margin = new Thickness(0, 8, 0, 0);
            createOrderButton.ImageSource = ImageSource.FromFile("icon_arrows_bidirectional");
            createOrderButton.SetValue(ExtendedButton.IconPositionProperty, GetResource("LeadingIcon"));
            var createOrderText = new TranslateExtension { Text = "investment_create_order" };
            // The translate extension supplies a binding rather than a fixed string. It is given a
            // null service provider and then applied with SetBinding.
            createOrderButton.SetBinding(Button.TextProperty, ((IMarkupExtension<BindingBase>)createOrderText).ProvideValue(null));
            createOrderButton.HorizontalOptions = LayoutOptions.Fill;
            createOrderButton.SetBinding(Button.CommandProperty, new Binding("CreateOrderCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(InvestmentOverviewViewModel))));
            grid.Children.Add(createOrderButton);

            card.Content = grid;
            return card;
        }

        /// <summary>
        /// Returns the first match for the key, looking first in `root` and then in
        /// Application.Current.Resources. Each lookup is skipped when its source is null.
        /// </summary>
        private object GetResource(string key) {
            if (root != null && root.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // If the key is missing from both places, the method throws instead of returning null,
            // so a misspelt key fails loudly instead of producing an unstyled element.
            throw new KeyNotFoundException($"Resource '{key}' not found.");
        }
    }
}
