/*
 * Builds, in code, the item template for a bank-account list: each item is an account control
 * inside a bordered container. The container's corner radius and border thickness come from
 * converters fed both the enclosing CollectionView's ItemsSource and the item itself. Colors,
 * style and converters are looked up by key, first in this dictionary and then in the
 * application's resources.
 */
using MobileApp.Shared.ViewControls.BankAccount.ListItems;
using MobileApp.Shared.ViewControls.Common;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Templates.Accounts;

public partial class AccountListTemplates : ResourceDictionary
{
	public AccountListTemplates()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The factory lambda runs for each item the list creates, so every item gets its own control
	/// and container.
	/// </summary>
	private DataTemplate CreateBankAccountItemTemplate()
	{
		return new DataTemplate(() =>
		{
			var accountItem = new AccountListItemControl
			{
				Padding = new Thickness(12)
			};
			// The "." path binds the whole item, the account object, rather than one of its
			// properties.
			accountItem.SetBinding(AccountListItemControl.BankAccountProperty, new Binding("."));

			var container = new ExtendedContentView
			{
				BorderColor = (Color)ResolveStaticResource("Neutral-200"),
				ContentBackgroundColor = (Color)ResolveStaticResource("White"),
				Padding = new Thickness(16, 0),
				Style = (Style)ResolveStaticResource("CollectionItem")
			};

			// The converter receives values in the order they are added: the list's ItemsSource
			// first, then the current item.
			var cornerRadiusBinding = new MultiBinding
			{
				Converter = (IMultiValueConverter)ResolveStaticResource("ListCornerRadiusByTypeConverter")
			};
			cornerRadiusBinding.Bindings.Add(CreateItemsSourceBinding());
			cornerRadiusBinding.Bindings.Add(new Binding("."));
			container.SetBinding(ExtendedContentView.CornerRadiusProperty, cornerRadiusBinding);

			var borderThicknessBinding = new MultiBinding
			{
				Converter = (IMultiValueConverter)ResolveStaticResource("ListBorderThicknessByTypeConverter")
			};
			borderThicknessBinding.Bindings.Add(CreateItemsSourceBinding());
			borderThicknessBinding.Bindings.Add(new Binding("."));
			container.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

			container.Content = accountItem;
			return container;
		});
	}

	/// <summary>
	/// The source is found by walking up the visual tree to the nearest CollectionView, so the
	/// binding has no source until the item is attached to one.
	/// </summary>
	private static Binding CreateItemsSourceBinding()
	{
		return new Binding(
			nameof(ItemsView.ItemsSource),
			source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
	}

	/// <summary>
	/// Local keys win over application keys of the same name, and a missing key throws instead of
	/// returning null, so the casts above never receive null.
	/// </summary>
	private object ResolveStaticResource(string key)
	{
		if (TryGetValue(key, out var value))
			return value;

		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;

		throw new KeyNotFoundException($"StaticResource not found for key {key}");
	}
}
