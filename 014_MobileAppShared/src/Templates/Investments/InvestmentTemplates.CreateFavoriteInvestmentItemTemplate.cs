/*
 * Builds the item template for favorite investments, where each item is a
 * FavoriteInvestmentListItemControl wrapped in an ExtendedContentView that takes its colours and
 * style from resources. The wrapper's corner radius and border thickness come from multi-bindings.
 * Each one passes the Favorites list from the nearest StackLayout ancestor's binding context
 * together with the item itself. Every resource key goes through GetResource, which checks this
 * dictionary before the application's resources.
 */
using LocalizationResourceManager.Maui;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Investments;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Investments;
using MobileApp.Shared.ViewModels.Investments;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace MobileApp.Shared.Templates.Investments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvestmentTemplates : ResourceDictionary
    {
        private DataTemplate CreateFavoriteInvestmentItemTemplate()
        {
            // The DataTemplate calls LoadFavoriteInvestmentItem each time it needs a new item
            // view, so every item gets its own control and wrapper.
            return new DataTemplate(LoadFavoriteInvestmentItem);
        }

        private object LoadFavoriteInvestmentItem()
        {
            var favoriteControl = new FavoriteInvestmentListItemControl();
            var contentView = new ExtendedContentView();

            contentView.SetValue(ExtendedContentView.BorderColorProperty, GetResource("Neutral-200"));
            contentView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetResource("White"));
            contentView.Padding = new Thickness(16, 0);
            contentView.Style = (Style)GetResource("CollectionItem");

            // The converter receives two values: the Favorites list found on the ancestor
            // StackLayout, and the item bound by ".".
            contentView.SetBinding(ExtendedContentView.CornerRadiusProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)GetResource("ListCornerRadiusConverter"),
                Bindings =
                {
                    new Binding("BindingContext.Favorites", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StackLayout))),
                    new Binding(".")
                }
            });

            contentView.SetBinding(ExtendedContentView.BorderThicknessProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)GetResource("ListBorderThicknessConverter"),
                Bindings =
                {
                    new Binding("BindingContext.Favorites", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StackLayout))),
                    new Binding(".")
                }
            });

            favoriteControl.Padding = new Thickness(12);
            contentView.Content = favoriteControl;

            return contentView;
        }

        /// <summary>
        /// Returns null when neither dictionary holds the key, so a missing key raises no exception
        /// here.
        /// </summary>
        private object GetResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
