/*
 * Hosts one content element as a full-page view. The constructor only builds an empty one-cell
 * grid colored from the element's style; the element's view appears once LoadElement has awaited
 * ElementManager.CreateViewElement and added the result to that grid.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Ui.Extension;
using MobileApp.Ui.ViewElement;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
    public class SimpleElementPage : ContentPageExtended
    {
        private Grid gridContainer;
        private DataContentPageElement currentElement;

        public SimpleElementPage(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation)
            : base(pageAnimation, contentElement)
        {
            // Rejects a null element before its style is read below.
            this.currentElement = contentElement ?? throw new ArgumentNullException(nameof(contentElement));
            IsModal = isModal;

            var designStylePage = contentElement.DesignStylePageSafe();

            // Main grid for the entire content
            this.gridContainer = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0,
                BackgroundColor = designStylePage.Background.BackgroundColor.ConvertFromHex(),
                IsClippedToBounds = true,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            this.gridContainer.ColumnDefinitions = new ColumnDefinitionCollection() {
                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
            };

            this.gridContainer.RowDefinitions = new RowDefinitionCollection() {
                new RowDefinition{ Height = new GridLength(1, GridUnitType.Star)}
            };

            this.Content = this.gridContainer;
        }

        /// <summary>
        /// Must be called after construction for the page to show anything; each call adds another
        /// view into the same single grid cell.
        /// </summary>
        public async Task LoadElement(CheckRequest checkRequest = null)
        {
            // Passes this page and the optional checkRequest to ElementManager, which builds the
            // view from the element's type and subtype.
            var mapTest = await ElementManager.CreateViewElement(
                    null, this.currentElement.ElementType, this.currentElement.ElementSubType, this.currentElement, null, this, checkRequest);
            // The created view is stretched to fill the whole cell.
            mapTest.HorizontalOptions = LayoutOptions.FillAndExpand;
            mapTest.VerticalOptions = LayoutOptions.FillAndExpand;

            this.gridContainer.Children.Add(mapTest);
        }
    }
}
