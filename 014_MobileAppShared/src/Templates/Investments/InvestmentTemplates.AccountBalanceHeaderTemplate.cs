/*
 * Builds the element tree for an investment account balance header in code. The result is a
 * bordered card holding a vertical stack of three centered labels, each bound to properties of
 * InvestmentAccountBalanceHeader. LoadDataTemplate creates and styles every element, and it gets
 * colors, fonts and converters by key through FindResource, which reads the current application's
 * resource dictionary. The binding paths are relative, so the labels show values only once the
 * returned card gets a binding context.
 */
namespace MobileApp.Shared.Templates.Investments;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.Models.Investments;
using MobileApp.Shared.ViewControls.Common;

    public partial class InvestmentTemplates : global::Microsoft.Maui.Controls.ResourceDictionary {
        private sealed partial class bro {
            /// <summary>
            /// Builds a new card on every call, so each templated item gets its own element tree
            /// and nothing is shared between calls.
            /// </summary>
            internal object LoadDataTemplate() {
                var balanceCard = new ExtendedContentView();
                balanceCard.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
                balanceCard.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
                // Only the top corners are rounded and the bottom border is zero thick, so the
                // card has no visible bottom edge.
                balanceCard.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8d, 8d, 0d, 0d));
                balanceCard.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1d, 1d, 1d, 0d));
                balanceCard.SetValue(View.MarginProperty, new Thickness(0d, 16d, 0d, 0d));

                var layout = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 4d,
                    Margin = new Thickness(12d),
                };

                var accountNumberLabel = new Label();
                // The account number passes through a converter looked up by key. If that lookup
                // returns null, the cast yields a null converter and the binding shows the raw
                // value.
                accountNumberLabel.SetBinding(Label.TextProperty, new Binding(nameof(InvestmentAccountBalanceHeader.AccountNumber), converter: (IValueConverter)FindResource("RekeningToIBanStringConverter")));
                accountNumberLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-600"));
                accountNumberLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-600"));
                accountNumberLabel.FontSize = 12d;
                accountNumberLabel.HorizontalOptions = LayoutOptions.Center;
                accountNumberLabel.HorizontalTextAlignment = TextAlignment.Center;
                layout.Children.Add(accountNumberLabel);

                var balanceLabel = new Label();
                balanceLabel.SetBinding(Label.TextProperty, new Binding(nameof(InvestmentAccountBalanceHeader.Balance), converter: (IValueConverter)FindResource("DecimalToCurrencyStringWithSymbolConverter")));
                balanceLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
                balanceLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
                balanceLabel.FontSize = 24d;
                balanceLabel.Margin = new Thickness(0d, 8d, 0d, 0d);
                balanceLabel.HorizontalOptions = LayoutOptions.Center;
                balanceLabel.HorizontalTextAlignment = TextAlignment.Center;
                layout.Children.Add(balanceLabel);

                var profitLossLabel = new Label();
                // The same HistoricProfitLoss property drives three bindings, one each for
                // visibility, text and color. All three update together when it changes, and
                // whether the label shows depends on HasValueConverter's result.
                profitLossLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(InvestmentAccountBalanceHeader.HistoricProfitLoss), converter: (IValueConverter)FindResource("HasValueConverter")));
                profitLossLabel.SetBinding(Label.TextProperty, new Binding(nameof(InvestmentAccountBalanceHeader.HistoricProfitLoss), converter: (IValueConverter)FindResource("InvestmentProfitLossConverter")));
                profitLossLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(InvestmentAccountBalanceHeader.HistoricProfitLoss), converter: (IValueConverter)FindResource("InvestmentColorConverter")));
                profitLossLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
                profitLossLabel.FontSize = 18d;
                profitLossLabel.HorizontalOptions = LayoutOptions.Center;
                profitLossLabel.HorizontalTextAlignment = TextAlignment.Center;
                layout.Children.Add(profitLossLabel);

                // The stack becomes the card's content only after all three labels are added, and
                // the card is returned as the template root.
                balanceCard.SetValue(ContentView.ContentProperty, layout);
                return balanceCard;
            }

            /// <summary>
            /// If there is no current application, or the key is missing, value stays null and null
            /// is returned, so no exception is raised here.
            /// </summary>
            private static object FindResource(string key) {
                object value = null;
                Application.Current?.Resources.TryGetValue(key, out value);
                return value;
            }
        }
    }
