/*
 * A list row cell that builds its whole view tree once, in the constructor, using the static
 * ElementDesign captured at that moment. It keeps references to the labels, images and layouts it
 * creates. Each later binding context change fills those views from a
 * DisplayListCellContainerForList: texts, a state pictogram and background colour indexed by the
 * validation state, a type pictogram chosen by the cell kind, and the travel time row.
 * ElementDesign must be set before any cell is constructed, because BuildCellView dereferences the
 * design's List immediately.
 */
using System;
using System.Collections.Generic;
using MobileApp.Ui.DefaultView;
using Xamarin.Forms;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Container;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Platform;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
	public class TimeDurationListCell : ViewCell
	{
        /// <summary>
        /// Shared by all instances but read only in the constructor, so assigning a new design
        /// affects only cells created afterwards.
        /// </summary>
        internal static DesignStylePage ElementDesign
        {
            get; set;
        }

        LabelExtendedViewDefault title;
        LabelExtendedViewDefault subTitle;
        LabelExtendedViewDefault infoTitle;
        LabelExtendedViewDefault travelTimeText;
        Image typePictogram;
        Image statePictogram;
        Image lockPictogram;
        Image travelTimePictogram;
        StackLayout stackLayoutTravelTime;
        /// <summary>
        /// Set to the inner grid at the end of BuildCellView, so state colours paint the grid and
        /// not the outer padding or border views.
        /// </summary>
        VisualElement mainContainer;

        Grid cellGrid;

        DesignStylePage currentDesign;

        public TimeDurationListCell()
        {
            // Must be captured before BuildCellView runs, because that method reads currentDesign
            // rather than the static property.
            currentDesign = ElementDesign;
            View = BuildCellView();
        }

        protected override void OnBindingContextChanged()
        {
            // Direct cast: a binding context of any other type throws InvalidCastException, and a
            // null context leaves the views as they are.
            DisplayListCellContainerForList container = (DisplayListCellContainerForList)BindingContext;
            if (container == null)
            {
                base.OnBindingContextChanged();
                return;
            }
            title.Label.Text = container.Container.Title;
            subTitle.Label.Text = container.Container.SubTitle;
            infoTitle.Label.Text = container.Container.Description;
            // The lock image is hidden on every binding; it shares the grid cell with the state
            // image and is never shown by this method.
            lockPictogram.IsVisible = false;

            // ValidationState is used directly as a list index; the Count check guards only the
            // upper end. For example, with three pictures a state of 2 picks the third picture,
            // while a state of 3 skips the assignment and the image keeps whatever source it
            // already had.
            if (container.StatesPictures != null && container.StatesPictures.Count > container.Container.ValidationState)
            {
                statePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(container.StatesPictures[container.Container.ValidationState]);
            }
            // The same index rule applies to colours. The travel time row and infoTitle copy the
            // grid colour so they blend with it, while title and subTitle keep the item background
            // colour set at build time.
            if (container.StatesBgColor != null && container.StatesBgColor.Count > container.Container.ValidationState)
            {
                mainContainer.BackgroundColor = DesignStyleHelper.ConvertFromHex(container.StatesBgColor[container.Container.ValidationState]);
                stackLayoutTravelTime.BackgroundColor = mainContainer.BackgroundColor;
                infoTitle.BackgroundColor = mainContainer.BackgroundColor;
            }
            // ListCellKind is an int compared against the enum values. Other maps to the
            // BmdTimeBalance picture, and any unmatched value leaves the previous pictogram, which
            // starts as the Time image.
            switch (container.Container.ListCellKind)
            {
                case (int)DisplaListCellKind.Time:
                    typePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)TimerPictures.Time);
                    break;
                case (int)DisplaListCellKind.Absence:
                    typePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)TimerPictures.Absence);
                    break;
                case (int)DisplaListCellKind.Journey:
                    typePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)TimerPictures.Journey);
                    break;
                case (int)DisplaListCellKind.Special:
                    typePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)TimerPictures.Special);
                    break;
                case (int)DisplaListCellKind.Other:
                    typePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)TimerPictures.BmdTimeBalance);
                    break;
            }

            stackLayoutTravelTime.IsVisible = container.Container.TravelTimeVisible;
            travelTimeText.Label.Text = container.Container.TravelTimeText;

            // Base is called after the views are filled; on a null context it is called early and
            // nothing is changed.
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Builds a grid of four columns (pictogram size, the remaining width, 85 for the duration,
        /// 25 for the accessory) and two rows (auto height, then the rest). It wraps the grid in a
        /// padded outer view and, optionally, a coloured border view.
        /// </summary>
        View BuildCellView()
        {
            int statusPictogramSize = ObvaDexManager.StatusPictogramWidth;
            int accessoryWidth = 25;
            int durationWidth = 85;
            DesignStylePage page = currentDesign;
            // The 2-unit width is used only as the padding of the border view below, which makes
            // that view's colour show as a frame around the grid.
            int borderWidth = (page.List.ItemHasBorder) ? 2 : 0;
            // Height is the platform row height minus 15, plus the rounded vertical item padding;
            // for example, a row height of 60 with padding 5 top and 5 bottom gives 45 + 10 = 55.
            double cellHeight = page.List.RowHeightPlatform + -15;
            
            cellHeight +=
                     (int)Math.Round(page.List.ItemPaddingPlatform.Top + page.List.ItemPaddingPlatform.Bottom);

            var page_padding = page.PaddingPlatform;
            // Adds 5 on every side of the page padding and uses the result as the grid's inner
            // padding.
            Thickness newMargin = new Thickness(page_padding.Left + 5, page_padding.Top + 5, page_padding.Right + 5, page_padding.Bottom + 5);
            cellGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = newMargin,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(page.List.BackgroundColor),
                IsClippedToBounds = true,
                HeightRequest = cellHeight,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = statusPictogramSize},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = durationWidth},
                    new ColumnDefinition {Width = accessoryWidth},
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            // Given the locked image here but hidden by every binding.
            lockPictogram = new Image
            {
                HeightRequest = statusPictogramSize,
                WidthRequest = statusPictogramSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)TimerPictures.Locked)
            };

            // Has no source until a binding supplies a state picture within range.
            statePictogram = new Image
            {
                HeightRequest = statusPictogramSize,
                WidthRequest = statusPictogramSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
            };

            // Starts with the Time image, which stays if the bound kind matches no case.
            typePictogram = new Image
            {
                HeightRequest = statusPictogramSize,
                WidthRequest = statusPictogramSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)TimerPictures.Time),
            };

            // Line counts for the three text views come from the design's list settings; the font
            // family is applied after construction by UiHelper.
            title = new LabelExtendedViewDefault(page.List.ItemTitleLineCount, page)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(page.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Padding = new Thickness(5, 0, 5, 0),
                Label =
                {
                    FontSize = SpecificUiConstants.ListItemTitleTextSize,
                    TextColor = DesignStyleHelper.ConvertFromHex(page.List.ItemTitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                }
            };
            UiHelper.ApplyFontFamily(title.Label, page.List.ItemTitleFont);

            subTitle = new LabelExtendedViewDefault(page.List.ItemOptionalLineCount, page)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(page.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Padding = new Thickness(5, 0, 5, 0),
                Label =
                {
                    FontSize = DesignStyleHelper.TextSizePlatform("Large", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                TextColor = DesignStyleHelper.ConvertFromHex(page.List.ItemOptionalTextColor),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                }
            };
            UiHelper.ApplyFontFamily(subTitle.Label, page.List.ItemOptionalFont);

            
            // Unlike title and subTitle, this view uses the list background rather than the item
            // background and has no padding, so it matches the grid colour.
            infoTitle = new LabelExtendedViewDefault(page.List.ItemSubtitleLineCount, page)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(page.List.BackgroundColor),
                IsClippedToBounds = true,
                Padding = new Thickness(0, 0, 0, 0),
                Label =
                {
                    FontSize = DesignStyleHelper.TextSizePlatform("Large", typeof(Label)),
                    TextColor = DesignStyleHelper.ConvertFromHex(page.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                }
            };
            UiHelper.ApplyFontFamily(infoTitle.Label, page.List.ItemSubtitleFont);

            // Built unconditionally but attached to the grid only when the design does not hide
            // the accessory.
            ContentView accessoryContainerView = new ContentView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                HeightRequest = cellHeight,
                WidthRequest = accessoryWidth,
                Padding = new Thickness(5, 0, 5, 0),
                Content = new ImageDefault
                {
                    Source = PlatformHelper.Picture("accessory_view_disclosure", null),
                    HorizontalOptions = LayoutOptions.Start,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = cellHeight,
                    WidthRequest = accessoryWidth,
                }
            };

            stackLayoutTravelTime = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 10, 0),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(page.List.BackgroundColor)
            };
            travelTimePictogram = new Image
            {
                HeightRequest = statusPictogramSize,
                WidthRequest = statusPictogramSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)TimerPictures.Travel),
                Margin = new Thickness(3, 0 , 0, 0),
            };
            // A single-line label with a fixed font size of 14, not taken from the design.
            travelTimeText = new LabelExtendedViewDefault(1, page)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                IsClippedToBounds = true,
                Padding = new Thickness(5, 0, 0, 0),
                Label =
                {
                    FontSize = 14,
                    TextColor = DesignStyleHelper.ConvertFromHex(page.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Start,
                }
            };

            stackLayoutTravelTime.Children.Add(travelTimePictogram);
            stackLayoutTravelTime.Children.Add(travelTimeText);

            // Grid.Children.Add takes left, right, top and bottom, with right and bottom
            // exclusive. The title spans columns 1 and 2 of row 0, and the travel time row spans
            // columns 1 to 3 aligned to the end, so it overlaps the title on the right side.
            cellGrid.Children.Add(typePictogram, 0, 1, 0, 1);
            cellGrid.Children.Add(title, 1, 3, 0, 1);
            cellGrid.Children.Add(stackLayoutTravelTime, 1, 4, 0, 1);

            // Lock and state images occupy the same cell; the state image is added later and is
            // drawn above the lock.
            cellGrid.Children.Add(lockPictogram, 0, 1, 1, 2);
            cellGrid.Children.Add(statePictogram, 0, 1, 1, 2);
            // subTitle spans columns 1 and 2 of row 1, and infoTitle sits in column 2, the 85-wide
            // duration column, on top of subTitle's right part.
            cellGrid.Children.Add(subTitle, 1, 3, 1, 2);
            cellGrid.Children.Add(infoTitle, 2, 3, 1, 2);

            // The accessory spans both rows of column 3; when it is hidden, that fixed 25-wide
            // column is still reserved.
            if (!page.List.IsAccessoryHidden)
            {
                cellGrid.Children.Add(accessoryContainerView, 3, 4, 0, 2);
            }


            // The outer view applies the design's item padding around everything and is the view
            // the cell actually displays.
            ContentView mainLayout = new ContentView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(page.List.BackgroundColor),
                Padding = page.List.ItemPaddingPlatform,
            };

            // With a border, an extra view in the border colour sits between the outer view and
            // the grid; without one, the grid is placed directly in the outer view.
            if (page.List.ItemHasBorder)
            {
                mainLayout.Content = new ContentView()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(page.List.ItemBorderColor),
                    Padding = borderWidth,
                    Content = cellGrid,
                };
            }
            else
            {
                mainLayout.Content = cellGrid;
            }

            // mainContainer must point at the grid, not at mainLayout, so that binding colours the
            // area inside the border.
            mainContainer = cellGrid;
            return mainLayout;

        }
    }
}
