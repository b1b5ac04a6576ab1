using MobileApp.Shared.ViewControls.Card;
using System.CodeDom.Compiler;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.Common;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Templates.Card;

[XamlFilePath("Templates\\Card\\CardListTemplates.xaml")]
public partial class CardListTemplates : ResourceDictionary
{
	public CardListTemplates()
	{
		InitializeComponent();
	}

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private void InitializeComponent()
	{
		var nameScope = new NameScope();

		var cardListDataTemplate = new DataTemplate();
		var collectionItemsTemplate = new CollectionItemsTemplate { root = this };
		cardListDataTemplate.LoadTemplate = collectionItemsTemplate.LoadDataTemplate;
		Add("CardListDataTemplate", cardListDataTemplate);

		var favoriteCardListDataTemplate = new DataTemplate();
		var stackLayoutTemplate = new StackLayoutTemplate { root = this };
		favoriteCardListDataTemplate.LoadTemplate = stackLayoutTemplate.LoadDataTemplate;
		Add("FavoriteCardListDataTemplate", favoriteCardListDataTemplate);

		var favoriteCardActionDataTemplate = new DataTemplate();
		var favoriteActionTemplate = new FavoriteActionTemplate
		{
			parentValues = new object[] { favoriteCardActionDataTemplate, this },
			root = this,
			_scope0 = nameScope,
			_scope1 = nameScope,
			_scope2 = nameScope,
			_scope3 = nameScope,
			_scope4 = nameScope,
			_scope5 = nameScope,
			_scope6 = nameScope,
			_scope7 = nameScope,
			_scope8 = nameScope,
			_scope9 = nameScope,
			_scope10 = nameScope,
			_scope11 = nameScope,
			_scope12 = nameScope,
			_scope13 = nameScope,
			_scope14 = nameScope,
			_scope15 = nameScope,
		};
		favoriteCardActionDataTemplate.LoadTemplate = favoriteActionTemplate.LoadDataTemplate;
		Add("FavoriteCardActionDataTemplate", favoriteCardActionDataTemplate);

		var newCardInfoDataTemplate = new DataTemplate();
		var newCardInfoTemplate = new NewCardInfoTemplate
		{
			parentValues = new object[] { newCardInfoDataTemplate, this },
			root = this,
			_scope0 = nameScope,
			_scope1 = nameScope,
			_scope2 = nameScope,
			_scope3 = nameScope,
			_scope4 = nameScope,
			_scope5 = nameScope,
			_scope6 = nameScope,
			_scope7 = nameScope,
			_scope8 = nameScope,
			_scope9 = nameScope,
			_scope10 = nameScope,
			_scope11 = nameScope,
			_scope12 = nameScope,
			_scope13 = nameScope,
			_scope14 = nameScope,
			_scope15 = nameScope,
		};
		newCardInfoDataTemplate.LoadTemplate = newCardInfoTemplate.LoadDataTemplate;
		Add("NewCardInfoDataTemplate", newCardInfoDataTemplate);

		var favoritableCardListTemplate = new DataTemplate();
		var favoritableCardTemplate = new FavoritableCardTemplate
		{
			parentValues = new object[] { favoritableCardListTemplate, this },
			root = this,
			_scope0 = nameScope,
			_scope1 = nameScope,
			_scope2 = nameScope,
			_scope3 = nameScope,
			_scope4 = nameScope,
			_scope5 = nameScope,
			_scope6 = nameScope,
			_scope7 = nameScope,
			_scope8 = nameScope,
			_scope9 = nameScope,
			_scope10 = nameScope,
			_scope11 = nameScope,
			_scope12 = nameScope,
			_scope13 = nameScope,
			_scope14 = nameScope,
			_scope15 = nameScope,
		};
		favoritableCardListTemplate.LoadTemplate = favoritableCardTemplate.LoadDataTemplate;
		Add("FavoritableCardListTemplate", favoritableCardListTemplate);
	}

	private object FindResource(string key)
	{
		return TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
	}

	private sealed class CollectionItemsTemplate
	{
		internal CardListTemplates root;

		internal object LoadDataTemplate()
		{
			var cardItem = new CardItemControl();
			var contentView = new ExtendedContentView();
			NameScope.SetNameScope(contentView, new NameScope());

			contentView.SetValue(ExtendedContentView.BorderColorProperty, root.FindResource("Neutral-200"));
			contentView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, root.FindResource("White"));
			contentView.Padding = new Thickness(16, 0);
			contentView.SetValue(VisualElement.StyleProperty, root.FindResource("CollectionItem"));

			var cornerRadiusBinding = new MultiBinding
			{
				Converter = (IMultiValueConverter)root.FindResource("ListCornerRadiusByTypeConverter"),
				ConverterParameter = typeof(CardInfoModel),
				Bindings =
				{
					new Binding("ItemsSource", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))),
					new Binding("."),
				},
			};
			contentView.SetBinding(ExtendedContentView.CornerRadiusProperty, cornerRadiusBinding);

			var borderThicknessBinding = new MultiBinding
			{
				Converter = (IMultiValueConverter)root.FindResource("ListBorderThicknessByTypeConverter"),
				ConverterParameter = typeof(CardInfoModel),
				Bindings =
				{
					new Binding("ItemsSource", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))),
					new Binding("."),
				},
			};
			contentView.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

			cardItem.SetBinding(CardItemControl.CardProperty, new Binding("."));
			cardItem.Padding = new Thickness(12);
			contentView.Content = cardItem;
			return contentView;
		}
	}

	private sealed class StackLayoutTemplate
	{
		internal CardListTemplates root;

		internal object LoadDataTemplate()
		{
			var cardItem = new CardItemControl();
			var contentView = new ExtendedContentView();
			NameScope.SetNameScope(contentView, new NameScope());

			contentView.SetValue(ExtendedContentView.BorderColorProperty, root.FindResource("Neutral-200"));
			contentView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, root.FindResource("White"));
			contentView.Padding = new Thickness(16, 0);
			contentView.SetValue(VisualElement.StyleProperty, root.FindResource("CollectionItem"));

			var cornerRadiusBinding = new MultiBinding
			{
				Converter = (IMultiValueConverter)root.FindResource("ListCornerRadiusConverter"),
				Bindings =
				{
					new Binding("BindingContext.Favorites", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StackLayout))),
					new Binding("."),
				},
			};
			contentView.SetBinding(ExtendedContentView.CornerRadiusProperty, cornerRadiusBinding);

			var borderThicknessBinding = new MultiBinding
			{
				Converter = (IMultiValueConverter)root.FindResource("ListBorderThicknessConverter"),
				Bindings =
				{
					new Binding("BindingContext.Favorites", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StackLayout))),
					new Binding("."),
				},
			};
			contentView.SetBinding(ExtendedContentView.BorderThicknessProperty, borderThicknessBinding);

			cardItem.SetBinding(CardItemControl.CardProperty, new Binding("."));
			cardItem.Padding = new Thickness(12);
			contentView.Content = cardItem;
			return contentView;
		}
	}

	private sealed partial class FavoriteActionTemplate
	{
		internal object[] parentValues;
		internal CardListTemplates root;
		internal NameScope _scope0;
		internal NameScope _scope1;
		internal NameScope _scope2;
		internal NameScope _scope3;
		internal NameScope _scope4;
		internal NameScope _scope5;
		internal NameScope _scope6;
		internal NameScope _scope7;
		internal NameScope _scope8;
		internal NameScope _scope9;
		internal NameScope _scope10;
		internal NameScope _scope11;
		internal NameScope _scope12;
		internal NameScope _scope13;
		internal NameScope _scope14;
		internal NameScope _scope15;
	}

	private sealed partial class NewCardInfoTemplate
	{
		internal object[] parentValues;
		internal CardListTemplates root;
		internal NameScope _scope0;
		internal NameScope _scope1;
		internal NameScope _scope2;
		internal NameScope _scope3;
		internal NameScope _scope4;
		internal NameScope _scope5;
		internal NameScope _scope6;
		internal NameScope _scope7;
		internal NameScope _scope8;
		internal NameScope _scope9;
		internal NameScope _scope10;
		internal NameScope _scope11;
		internal NameScope _scope12;
		internal NameScope _scope13;
		internal NameScope _scope14;
		internal NameScope _scope15;
	}

	private sealed partial class FavoritableCardTemplate
	{
		internal object[] parentValues;
		internal CardListTemplates root;
		internal NameScope _scope0;
		internal NameScope _scope1;
		internal NameScope _scope2;
		internal NameScope _scope3;
		internal NameScope _scope4;
		internal NameScope _scope5;
		internal NameScope _scope6;
		internal NameScope _scope7;
		internal NameScope _scope8;
		internal NameScope _scope9;
		internal NameScope _scope10;
		internal NameScope _scope11;
		internal NameScope _scope12;
		internal NameScope _scope13;
		internal NameScope _scope14;
		internal NameScope _scope15;
	}
}
