/*
 * Builds the visual for one bank account entry in a list and copies an account number to the
 * clipboard. The item method wraps an account list control in a bordered container whose corner
 * radius and border thickness come from multi-bindings that pair an ancestor StackLayout's
 * Favorites with the item itself. Resources are looked up in this dictionary first, then in the
 * application's resources.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui;
using CoreHelpers;
using MobileApp.Shared.Models.Card;
using MobileApp.Shared.ViewControls.BankAccount.ListItems;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Notification.Notifications;
using System;
using System.Collections.Generic;
using DrameLix.Models.Notifications;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace MobileApp.Shared.Templates.Accounts;

[XamlCompilation (XamlCompilationOptions.Compile)]
public partial class AccountListTemplates : ResourceDictionary
{
	public AccountListTemplates ()
	{
		InitializeComponent ();
	}

    void CopyNumberToClipboard(object sender, EventArgs e)
    {
		// The sender must be a Button whose CommandParameter is a string, otherwise the cast
		// throws.
		Clipboard.SetTextAsync ((string)((Button)sender).CommandParameter);
		Notification.PopOut ("Bonjour", PositionEnum.Bottom, FalseTrueEnum.True);
    }

	private object LoadBankAccountItemTemplate ()
	{
		var accountListItem = new AccountListItemControl ();
		var itemContainer = new ExtendedContentView ();

		itemContainer.SetValue (ExtendedContentView.BorderColorProperty, FindStaticResource ("Neutral-200"));
		itemContainer.SetValue (ExtendedContentView.ContentBackgroundColorProperty, FindStaticResource ("White"));
		itemContainer.Padding = new Thickness (16, 0);
		itemContainer.Style = (Style)FindStaticResource ("CollectionItem");
		itemContainer.SetBinding (ExtendedContentView.CornerRadiusProperty, CreateFavoritesPositionBinding ("ListCornerRadiusByTypeConverter"));
		itemContainer.SetBinding (ExtendedContentView.BorderThicknessProperty, CreateFavoritesPositionBinding ("ListBorderThicknessByTypeConverter"));

		// Binding to "." hands the whole list item, not one of its properties, to the control.
		accountListItem.SetBinding (AccountListItemControl.BankAccountProperty, new Binding ("."));
		accountListItem.Padding = new Thickness (12);

		itemContainer.Content = accountListItem;
		return itemContainer;
	}

	private MultiBinding CreateFavoritesPositionBinding (string converterKey)
	{
		// Finds the nearest StackLayout up the visual tree; the converter receives its context's
		// Favorites and the current item, so it can shape the item by its position.
		var favoritesSource = new RelativeBindingSource (RelativeBindingSourceMode.FindAncestor, typeof (StackLayout));

		return new MultiBinding
		{
			Converter = (IMultiValueConverter)FindStaticResource (converterKey),
			Bindings =
			{
				new Binding ("BindingContext.Favorites", source: favoritesSource),
				new Binding (".")
			}
		};
	}

	private object FindStaticResource (string key)
	{
		// Local entries win over application entries with the same key; a key found in neither
		// throws rather than returning null.
		if (TryGetValue (key, out var value))
			return value;

		if (Application.Current != null && Application.Current.Resources.TryGetValue (key, out value))
			return value;

		throw new KeyNotFoundException ($"StaticResource not found for key {key}");
	}
}
