/*
 * Builds, in code, a list row for choosing a bank-switch account: an ExtendedContentView that
 * wraps an AccountListItemControl. Resources are looked up first in root, then in the
 * application's resources. Corner radius and border thickness come from multi-bindings that pass
 * converters the enclosing CollectionView's items together with the row's own item. The inner
 * control shows the account without its balance and binds its selection to a shared view model.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.BankAccount.ListItems;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Templates.Accounts
{
	public partial class AccountListTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		private sealed partial class btz
		{
			internal object LoadDataTemplate()
			{
				// A key found in root shadows the same key in application resources; a key found
				// in neither throws instead of returning null, so a misspelled key fails template
				// creation at once.
				object FindResource(string key)
				{
					if (root != null && root.TryGetValue(key, out var value))
						return value;
					if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
						return value;
					throw new KeyNotFoundException($"StaticResource not found for key {key}");
				}

				var contentView = new ExtendedContentView();
				var accountItem = new AccountListItemControl();

				contentView.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
				contentView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
				contentView.SetValue(global::Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new Thickness(16, 0));
				contentView.SetValue(VisualElement.StyleProperty, FindResource("CollectionItem"));

				// The converter receives both the nearest ancestor CollectionView's ItemsSource
				// and the current item, so the row's look can depend on the whole list as well as
				// on the item.
				var cornerRadiusBinding = new MultiBinding
				{
					Converter = (IMultiValueConverter)FindResource("ListCornerRadiusByTypeConverter"),
					Bindings =
					{
						new Binding("ItemsSource", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))),
						new Binding("."),
					},
				};
				contentView.SetBinding(ExtendedContentView.CornerRadiusProperty, cornerRadiusBinding);

				var borderThicknessBinding = new MultiBinding
				{
					Converter = (IMultiValueConverter)FindResource("ListBorderThicknessByTypeConverter"),
					Bindings =
					{
						new Binding("ItemsSource", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))),
						new Binding("."),
					},
				};
				contentView.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

				accountItem.SetBinding(AccountListItemControl.BankAccountProperty, new Binding("."));
				accountItem.SetValue(AccountListItemControl.ShowBalanceProperty, false);
				accountItem.SetValue(AccountListItemControl.ShowSelectionProperty, true);
				accountItem.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(12));
				// The source is the LocatorShared resource, not the row's binding context, so
				// every row reads one shared SelectedAccount.
				accountItem.SetBinding(AccountListItemControl.SelectedAccountProperty,
					new Binding("BankSwitchAccountSelectionViewModel.SelectedAccount", source: FindResource("LocatorShared")));

				contentView.SetValue(ContentView.ContentProperty, accountItem);
				return contentView;
			}
		}
	}
}
