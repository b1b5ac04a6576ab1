/*
 * Builds, in code, the row template for one pending deposit: a bordered content view that holds a
 * horizontal row with a localized title, a plus sign and the item's amount. Colors, fonts and the
 * base style come from GetResource, so every key it cannot find is set as null. Corner radius and
 * border thickness are each worked out by a multi-value converter from two inputs: the
 * PendingDeposits collection and the deposit item itself. This lets the row's look depend on where
 * the item sits in that list.
 */
namespace MobileApp.Shared.Templates.Investments
{
    using LocalizationResourceManager.Maui;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Xaml;
    using MobileApp.Shared.ViewControls.Common;

    public partial class InvestmentTemplates : ResourceDictionary
    {
        private sealed partial class brr
        {
            internal object LoadDataTemplate()
            {
                var template = new ExtendedContentView();
                template.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
                template.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("Neutral-100"));
                template.SetValue(VisualElement.StyleProperty, GetResource("CollectionItem"));

                // The converter receives its values in the order they are added: the collection
                // first, the item second.
                var cornerRadiusBinding = new MultiBinding
                {
                    Converter = (IMultiValueConverter)GetResource("ListCornerRadiusByTypeConverter")
                };
                // The collection is read from the BindingContext of the nearest StackLayout
                // ancestor, so this input resolves only once the row sits inside such a layout.
                cornerRadiusBinding.Bindings.Add(new Binding(
                    "BindingContext.FiscalBankAccount.PendingDeposits",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StackLayout))));
                // "." binds the row's own BindingContext, which is the deposit item.
                cornerRadiusBinding.Bindings.Add(new Binding("."));
                template.SetBinding(ExtendedContentView.CornerRadiusProperty, cornerRadiusBinding);

                // Uses the same two inputs, in the same order, as the corner radius binding, so
                // both converters see the same item position.
                var borderThicknessBinding = new MultiBinding
                {
                    Converter = (IMultiValueConverter)GetResource("ListBorderThicknessByTypeConverter")
                };
                borderThicknessBinding.Bindings.Add(new Binding(
                    "BindingContext.FiscalBankAccount.PendingDeposits",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StackLayout))));
                borderThicknessBinding.Bindings.Add(new Binding("."));
                template.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8d,
                    Margin = new Thickness(16d, 12d),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var title = new Label();
                var titleText = new TranslateExtension { Text = "investments_additional_deposit" };
                // The extension yields a binding rather than a fixed string, so it is applied with
                // SetBinding and not assigned to Text.
                title.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)titleText).ProvideValue(null));
                title.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
                title.FontSize = 16d;
                title.SetValue(Label.TextColorProperty, GetResource("Neutral-700"));
                // StartAndExpand lets the title take the spare width, which pushes the plus sign
                // and the amount to the right edge.
                title.HorizontalOptions = LayoutOptions.StartAndExpand;
                title.VerticalOptions = LayoutOptions.Center;
                stack.Children.Add(title);

                var plus = new Label { Text = "+" };
                plus.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
                plus.FontSize = 16d;
                plus.SetValue(Label.TextColorProperty, GetResource("Neutral-900"));
                plus.HorizontalOptions = LayoutOptions.End;
                plus.VerticalOptions = LayoutOptions.Center;
                stack.Children.Add(plus);

                var amount = new Label();
                // The converter turns the bound item into the displayed amount text.
                amount.SetBinding(Label.TextProperty, new Binding(
                    ".",
                    converter: (IValueConverter)GetResource("DecimalToCurrencyStringWithSymbolConverter")));
                amount.SetValue(Label.FontFamilyProperty, GetResource("Mulish-700"));
                amount.FontSize = 16d;
                amount.SetValue(Label.TextColorProperty, GetResource("Neutral-900"));
                amount.HorizontalOptions = LayoutOptions.End;
                amount.VerticalOptions = LayoutOptions.Center;
                stack.Children.Add(amount);

                template.Content = stack;
                return template;
            }

            private object GetResource(string key)
            {
                // Looks in root first, when it is a ResourceDictionary, and falls back to the
                // application's resources only when the key is absent there.
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                    return value;
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
