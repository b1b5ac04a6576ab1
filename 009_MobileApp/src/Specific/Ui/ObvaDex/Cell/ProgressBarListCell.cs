/*
 * Builds a reusable list cell showing a title row with a state pictogram, a bold time label beside
 * a horizontal progress bar, and a bottom strip of pictograms with time and expense labels. The
 * constructor copies the static ElementDesign into the instance and builds the whole view tree
 * once through BuildCellView, keeping references to the parts that change per item. Most text and
 * visibility follow string bindings to the binding context. OnBindingContextChanged handles the
 * rest: it reads a ProgressBarCellElement to pick the state pictogram and background, show or
 * blank the expense items, and feed time ratios to the progress bar.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using MobileApp.Specific.Logic.ObvaDex;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    /// <summary>
    /// The view is built once and the same cell can receive several binding contexts in turn, so
    /// any value OnBindingContextChanged leaves untouched keeps what the previous item set.
    /// </summary>
    public class ProgressBarListCell : ViewCell
    {
        private LabelExtendedViewDefault title;
        private LabelExtendedViewDefault subTitle;
        private Image statePictogram;
        /// <summary>
        /// Points at cellGrid once BuildCellView has run, so per-item background colors land on the
        /// inner grid, not on the outer padded or bordered ContentView.
        /// </summary>
        private VisualElement mainContainer;
        private Grid cellGrid;
        private Grid progressBarGrid;
        /// <summary>
        /// Snapshot of ElementDesign taken at construction; reassigning ElementDesign later only
        /// affects cells built afterwards.
        /// </summary>
        private DesignStylePage currentDesign;
        /// <summary>
        /// Kept as fields because their look depends on TotalExpenseIsVisible, which
        /// OnBindingContextChanged applies in code instead of through a binding.
        /// </summary>
        private Image expensePictogram;
        private LabelExtendedViewDefault expenseLabel;

        /// <summary>
        /// Must be set before any cell is constructed: the constructor reads it and BuildCellView
        /// dereferences design.List at once, so a null value throws there.
        /// </summary>
        internal static DesignStylePage ElementDesign { get; set; }

        public ProgressBarListCell()
        {
            currentDesign = ElementDesign;
            View = BuildCellView();
        }

        protected override void OnBindingContextChanged()
        {
            // The base call hands the new context on to View, which refreshes every string binding
            // in the tree before the manual updates below.
            base.OnBindingContextChanged();

            // Any other context, including null, returns early and leaves the views exactly as the
            // previous item set them.
            if (!(BindingContext is ProgressBarCellElement currentProgressBarItem))
            {
                return;
            }

            // The expense pictogram and label have no visibility binding; they are blanked by
            // dropping the image source and making the text transparent, so both keep their width
            // in the bottom strip and the views after them do not shift.
            if (currentProgressBarItem.TotalExpenseIsVisible)
            {
                // Restores picture index 25, the same source BuildCellView sets, because the other
                // branch clears it.
                expensePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(25);
                expenseLabel.Label.TextColor = DesignStyleHelper.ConvertFromHex(currentDesign.List.ItemSubtitleTextColor);
            }
            else
            {
                expensePictogram.Source = null;
                expenseLabel.Label.TextColor = Color.Transparent;
            }

            // ValidationState indexes both StatesPictures and StatesBgColor, and each list is used
            // only when it is non-null and longer than that index, e.g. state 2 needs at least 3
            // entries. Otherwise the pictogram, column width and background from the earlier item
            // stay in place.
            if (currentProgressBarItem.StatesPictures != null && currentProgressBarItem.StatesPictures.Count > currentProgressBarItem.ValidationState)
            {
                statePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(currentProgressBarItem.StatesPictures[currentProgressBarItem.ValidationState]);

                // A missing picture for the state collapses column 0 to zero width, so the title
                // starts at the left edge and the progress bar, which spans columns 0 and 1, gains
                // that width; a picture restores the StatusPictogramWidth column.
                if (statePictogram.Source == null)
                {
                    statePictogram.IsVisible = false;
                    cellGrid.ColumnDefinitions[0].Width = new GridLength(0);
                }
                else
                {
                    statePictogram.IsVisible = true;
                    cellGrid.ColumnDefinitions[0].Width = new GridLength(ObvaDexManager.StatusPictogramWidth);
                }
            }
            if (currentProgressBarItem.StatesBgColor != null && currentProgressBarItem.StatesBgColor.Count > currentProgressBarItem.ValidationState)
            {
                // Applied to mainContainer, the inner grid, so the list background and the border
                // around it stay unchanged.
                mainContainer.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentProgressBarItem.StatesBgColor[currentProgressBarItem.ValidationState]);
            }

            // The bar's full width is scaled by ExpectedTime over MaximalTime: with 60 expected
            // and 120 maximal minutes, maxRatio is 0.5 and the bar gets half of
            // ProgressBarWidthWithSpaceForNumeric. A zero MaximalTime gives ratio 1, the full
            // width, instead of dividing by zero.
            double maxRatio = currentProgressBarItem.MaximalTime.TotalMinutes != 0 ? currentProgressBarItem.ExpectedTime.TotalMinutes / currentProgressBarItem.MaximalTime.TotalMinutes : 1;
            var maxWidth = ObvaDexManager.ProgressBarWidthWithSpaceForNumeric * maxRatio;
            // EffectiveTime over ExpectedTime: 90 effective against 60 expected minutes gives 1.5.
            // A zero ExpectedTime divides by 1, so the ratio then equals the effective minutes
            // themselves.
            double expectedRatio = currentProgressBarItem.EffectiveTime.TotalMinutes / (currentProgressBarItem.ExpectedTime.TotalMinutes != 0 ? currentProgressBarItem.ExpectedTime.TotalMinutes : 1);

            // Passes both values for the same progressBarGrid that CreateProgressbarGrid built in
            // BuildCellView.
            ReusableViewsObvaDex.UpdateProgressBarGrid(progressBarGrid, maxWidth, expectedRatio);
        }

        /// <summary>
        /// Builds the full view tree from currentDesign, stores the views that
        /// OnBindingContextChanged changes in fields, and returns the outer ContentView that
        /// becomes the cell's View; currentDesign must be set before it runs.
        /// </summary>
        private View BuildCellView()
        {
            // Every pictogram image and the state pictogram column use StatusPictogramWidth as
            // both width and height; accWidth and timeWidth fix the widths of the accessory and
            // time columns.
            int LArrowSize = ObvaDexManager.StatusPictogramWidth;
            int accWidth = 35;
            int timeWidth = 75;
            var design = currentDesign;
            // Border thickness used as the padding of the border view below; 0 when items have no
            // border.
            int vertDelta = design.List.ItemHasBorder ? 2 : 0;
            double cellHeight = design.List.RowHeightPlatform;
            // Row height plus the rounded top and bottom item padding plus 5, e.g. 44 + round(6 +
            // 6) + 5 = 61; only the accessory and its image use this height.
            cellHeight += (int)(Math.Round(design.List.ItemPaddingPlatform.Top + design.List.ItemPaddingPlatform.Bottom)) + 5;

            var pagePadding = design.PaddingPlatform;
            // Grid padding is the page padding widened by 5 on every side.
            var highPadding = new Thickness(pagePadding.Left + 5, pagePadding.Top + 5, pagePadding.Right + 5, pagePadding.Bottom + 5);

            // Column 1 takes all width left over after the three fixed columns; the three
            // auto-height rows hold the title, then the time label and progress bar, then the
            // bottom strip.
            cellGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = highPadding,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(LArrowSize) },//pictogram
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },//title,description
                    new ColumnDefinition { Width = new GridLength(timeWidth) },//time
                    new ColumnDefinition { Width = new GridLength(accWidth) },//accessory 
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) },
                }
            };
            statePictogram = new Image()
            {
                HeightRequest = LArrowSize,
                WidthRequest = LArrowSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };

            title = new LabelExtendedViewDefault(design.List.ItemTitleLineCount, design)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(design.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Padding = new Thickness(5, 0, 0, 0),
                Label =
                {
                    FontSize = SpecificUiConstants.ListItemTitleTextSize,
                    TextColor = DesignStyleHelper.ConvertFromHex(design.List.ItemTitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                }
            };
            title.Label.ApplyFontFamily(design.List.ItemTitleFont);
            // Binds to the context's Text property by name; a renamed property on the context
            // leaves the label empty instead of throwing.
            title.Label.SetBinding(Label.TextProperty, "Text");

            subTitle = new LabelExtendedViewDefault(design.List.ItemSubtitleLineCount, design)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(design.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Padding = new Thickness(0, 0, 0, 0),
                Label =
                {
                    FontSize = DesignStyleHelper.TextSizePlatform("Large", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = DesignStyleHelper.ConvertFromHex(design.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            subTitle.Label.ApplyFontFamily(design.List.ItemSubtitleFont);
            // The bold subtitle sits in the fixed time column, next to the progress bar.
            subTitle.Label.SetBinding(Label.TextProperty, "EffectiveTimeText");

            // Created at the full ProgressBarWidthWithSpaceForNumeric width;
            // OnBindingContextChanged later hands it per-item values through
            // UpdateProgressBarGrid.
            progressBarGrid = ReusableViewsObvaDex.CreateProgressbarGrid(ObvaDexManager.ProgressBarHeight, ObvaDexManager.ProgressBarWidthWithSpaceForNumeric);
            progressBarGrid.Margin = new Thickness(0, 0, 10, 0);
            progressBarGrid.VerticalOptions = LayoutOptions.CenterAndExpand;


            // Bottom strip, laid out left to right in the order children are added:
            // additional-time pictogram and label, expense pictogram and label, travel-time
            // pictogram, then the travel time and additional travel time labels.
            var progressBarWithRemaining = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };

            var additionalImage = new Image()
            {
                HeightRequest = LArrowSize,
                WidthRequest = LArrowSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(26),
                Margin = new Thickness(0, 0, 0, 0)
            };

            progressBarWithRemaining.Children.Add(additionalImage);
            // The additional-time pictogram and label share the AdditionalVisible binding, so they
            // appear and vanish together, and hidden children take no space in the stack.
            additionalImage.SetBinding(VisualElement.IsVisibleProperty, "AdditionalVisible");


            var additionalTimeLabel = new LabelExtendedViewDefault(1, design)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(5, 0, 0, 0),
                WidthRequest = ObvaDexManager.AdditionalTimeLabelWidth,
                Label =
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = DesignStyleHelper.ConvertFromHex(design.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    MinimumWidthRequest = 250
                }
            };
            progressBarWithRemaining.Children.Add(additionalTimeLabel);
            additionalTimeLabel.Label.SetBinding(Label.TextProperty, "AdditionalTimeText");
            additionalTimeLabel.SetBinding(VisualElement.IsVisibleProperty, "AdditionalVisible");


            expensePictogram = new Image()
            {
                HeightRequest = LArrowSize,
                WidthRequest = LArrowSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(25),
                Margin = new Thickness(0, 0, 0, 0)
            };

            progressBarWithRemaining.Children.Add(expensePictogram);

            expenseLabel = new LabelExtendedViewDefault(1, design)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(5, 0, 0, 0),
                WidthRequest = ObvaDexManager.ExpenseLabelWidth,
                Label =
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = DesignStyleHelper.ConvertFromHex(design.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            progressBarWithRemaining.Children.Add(expenseLabel);
            expenseLabel.Label.SetBinding(Label.TextProperty, "TotalExpenseText");

            var travelTimePictogram = new Image()
            {
                HeightRequest = LArrowSize,
                WidthRequest = LArrowSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(27),
                Margin = new Thickness(0, 0, 0, 0)
            };

            progressBarWithRemaining.Children.Add(travelTimePictogram);
            // The travel-time pictogram and both travel labels follow the single
            // TravelTimeIsVisible binding.
            travelTimePictogram.SetBinding(VisualElement.IsVisibleProperty, "TravelTimeIsVisible");

            var travelTimeLabel = new LabelExtendedViewDefault(1, design)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(5, 0, 0, 0),
                Label =
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = DesignStyleHelper.ConvertFromHex(design.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            progressBarWithRemaining.Children.Add(travelTimeLabel);
            travelTimeLabel.Label.SetBinding(Label.TextProperty, "EffectiveTravelTimeTotalTimeText");
            travelTimeLabel.SetBinding(VisualElement.IsVisibleProperty, "TravelTimeIsVisible");

            var additionalTimeTravelLabel = new LabelExtendedViewDefault(1, design)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(design.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(5, 0, 0, 0),
                Label =
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = DesignStyleHelper.ConvertFromHex(design.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            progressBarWithRemaining.Children.Add(additionalTimeTravelLabel);
            additionalTimeTravelLabel.Label.SetBinding(Label.TextProperty, "AdditionalTravelTimeTotalTimeText");
            additionalTimeTravelLabel.SetBinding(VisualElement.IsVisibleProperty, "TravelTimeIsVisible");

            // Disclosure accessory sized to the full cellHeight; it is placed in the grid only
            // when the design does not hide it, while column 3 keeps its accWidth either way.
            var accessory = new ContentView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                HeightRequest = cellHeight,
                WidthRequest = accWidth,
                Padding = new Thickness(5, 0, 5, 0),
                Content = new ImageDefault
                {
                    Source = PlatformHelper.Picture("accessory_view_disclosure"),
                    HorizontalOptions = LayoutOptions.Start,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = cellHeight,
                    WidthRequest = accWidth

                }
            };

            // Grid.Children.Add takes left, right, top, bottom with right and bottom exclusive:
            // the pictogram takes column 0 of row 0, the title spans columns 1 to 3 of row 0, and
            // the subtitle takes the time column of row 1.
            cellGrid.Children.Add(statePictogram, 0, 1, 0, 1);
            cellGrid.Children.Add(title, 1, 4, 0, 1);
            cellGrid.Children.Add(subTitle, 2, 3, 1, 2);
            if (!design.List.IsAccessoryHidden)
            {
                // Spans all three rows of column 3, sharing that area with the title and the
                // bottom strip.
                cellGrid.Children.Add(accessory, 3, 4, 0, 3);
            }
            // The progress bar spans columns 0 and 1 of row 1, and the strip spans all four
            // columns of row 2.
            cellGrid.Children.Add(progressBarGrid, 0, 2, 1, 2);
            cellGrid.Children.Add(progressBarWithRemaining, 0, 4, 2, 3);

            var cell = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(design.List.BackgroundColor),
                Padding = design.List.ItemPaddingPlatform,
            };

            // With a border, a ContentView in the border color, padded by vertDelta (2), wraps the
            // grid, leaving a 2-unit ring of border color around it inside the item padding.
            if (design.List.ItemHasBorder)
            {
                var border = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(design.List.ItemBorderColor),
                    Padding = vertDelta,
                    Content = cellGrid
                };
                cell.Content = border;
            }
            else
            {
                cell.Content = cellGrid;
            }
            mainContainer = cellGrid;

            return cell;
        }
    }
}
