/*
 * Builds the item template for investment holdings lists: each item is shown in a holding control
 * wrapped in a bordered container. The container's corner radius and border thickness come from
 * multi-value converters that get both the owning CollectionView's ItemsSource and the item, so a
 * row's styling can depend on its position in the list. Resources are looked up locally first,
 * then application-wide.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Investments;

namespace MobileApp.Shared.Templates.Investments
{
    public partial class InvestmentTemplates : ResourceDictionary
    {
        public InvestmentTemplates()
        {
            InitializeComponent();
        }

        /// <summary>
        /// GetResource runs inside the factory lambda, so a missing key throws when a row is
        /// created, not when the template is built.
        /// </summary>
        private DataTemplate CreateInvestmentAccountHoldingTemplate()
        {
            return new DataTemplate(() =>
            {
                var holdingControl = new InvestmentAccountHoldingListItemControl();
                var container = new ExtendedContentView();

                container.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
                container.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
                container.SetValue(VisualElement.StyleProperty, GetResource("CollectionItem"));
                container.SetBinding(ExtendedContentView.CornerRadiusProperty, CreateListPositionBinding("ListCornerRadiusByTypeWithoutLastConverter"));
                container.SetBinding(ExtendedContentView.BorderThicknessProperty, CreateListPositionBinding("ListBorderThicknessByTypeConverter"));

                // Binding to "." passes the whole item as the holding.
                holdingControl.SetBinding(InvestmentAccountHoldingListItemControl.InvestmentHoldingProperty, new Binding("."));
                holdingControl.SetValue(Layout.PaddingProperty, new Thickness(12));

                container.SetValue(ContentView.ContentProperty, holdingControl);
                return container;
            });
        }

        /// <summary>
        /// The converter receives values in this order: ItemsSource first, then the item.
        /// </summary>
        private MultiBinding CreateListPositionBinding(string converterKey)
        {
            return new MultiBinding
            {
                Converter = (IMultiValueConverter)GetResource(converterKey),
                Bindings =
                {
                    new Binding(nameof(ItemsView.ItemsSource), source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))),
                    new Binding(".")
                }
            };
        }

        /// <summary>
        /// A key defined both here and at application level resolves to this dictionary's value.
        /// </summary>
        private object GetResource(string key)
        {
            if (TryGetValue(key, out var value))
            {
                return value;
            }

            // If there is no current Application, the application-level lookup is skipped and the
            // key counts as missing.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
