/*
 * Builds, in code, the list cell for a pending bank account. A styled, bordered container wraps a
 * control bound to the current item. The container's corner radius and border thickness come from
 * converters that receive both the enclosing CollectionView's ItemsSource and that item. Resources
 * are looked up locally first, then in application resources.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.BankAccount.ListItems;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Templates.Accounts
{
    public partial class AccountListTemplates
    {
        private object LoadPendingAccountTemplate()
        {
            var container = new ExtendedContentView();
            var item = new PendingAccountListItemControl();

            // Any key missing from both lookups makes FindResource throw KeyNotFoundException
            // while the template is built.
            container.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
            container.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
            container.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new Thickness(16d, 0d));
            container.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));

            // The converter gets its values in binding order: the items source first, then the
            // current item.
            var cornerRadiusBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("ListCornerRadiusByTypeConverter")
            };
            cornerRadiusBinding.Bindings.Add(CreateItemsSourceBinding());
            cornerRadiusBinding.Bindings.Add(new Binding("."));
            container.SetBinding(ExtendedContentView.CornerRadiusProperty, cornerRadiusBinding);

            var borderThicknessBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("ListBorderThicknessByTypeConverter")
            };
            borderThicknessBinding.Bindings.Add(CreateItemsSourceBinding());
            borderThicknessBinding.Bindings.Add(new Binding("."));
            container.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

            // The "." path passes the cell's whole BindingContext, which is the pending account
            // item.
            item.SetBinding(PendingAccountListItemControl.PendingBankAccountProperty, new Binding("."));
            item.SetValue(Layout.PaddingProperty, new Thickness(12d));

            container.Content = item;
            return container;
        }

        private static Binding CreateItemsSourceBinding()
        {
            // FindAncestor climbs the visual tree to the nearest CollectionView, so this binding
            // resolves only once the cell is attached to one.
            return new Binding("ItemsSource", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
        }

        private object FindResource(string key)
        {
            // Local entries win over application entries with the same key.
            if (TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
