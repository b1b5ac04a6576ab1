/*
 * Builds and refreshes Xamarin.Forms summary views. These are a layered three-colour progress bar;
 * a summary row with a lock pictogram, three labels and that bar; an extended version with a row
 * of totals pictograms and labels; an expense row with a status image; and a travel-time row with
 * a time picker. Each Create method returns a Grid whose children are added in a fixed order, and
 * the matching Update method later finds those children by position in Children. The add order and
 * the index constants or enums must therefore stay in step. Callers keep the returned Grid and
 * pass it back to Update with ready texts and a progress ratio. Lock state is shown by revealing
 * the lock image and giving column 0 the pictogram width, or by hiding it and collapsing that
 * column to zero.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// Holds no state of its own: each member works on the views passed in and on static values
    /// read from ObvaDexManager or the design style.
    /// </summary>
    public static class ReusableViewsObvaDex
    {
        /// <summary>
        /// Overload that takes the three bar colours from ObvaDexManager; the five-argument
        /// overload does the layering.
        /// </summary>
        public static Grid CreateProgressbarGrid(int progressBarHeight, int progressBarWidth)
        {
            return CreateProgressbarGrid(progressBarHeight, progressBarWidth, ObvaDexManager.TodoProgressBarColor, ObvaDexManager.DoneProgressBarColor, ObvaDexManager.OverdoneProgressBarColor);
        }

        /// <summary>
        /// Stacks three single-cell grids in the one cell of an outer grid whose only column is
        /// fixed at progressBarWidth. Each inner grid holds one coloured Image whose width follows
        /// the inner grid's single column. That column starts at zero, so the bar shows nothing
        /// until UpdateProgressBarGrid or an Update*Grid method sets the widths. The Image heights
        /// come from progressBarHeight.
        /// </summary>
        public static Grid CreateProgressbarGrid(int progressBarHeight, int progressBarWidth, Color todoColor, Color doneColor, Color overDoneColor)
        {
            // The single absolute column means the bar's track width does not follow the available
            // space; only the star row stretches.
            Grid progressbarGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = new GridLength(progressBarWidth, GridUnitType.Absolute)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            Grid todoGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = new GridLength(0, GridUnitType.Absolute)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                Children =
                {
                    new Image
                    {
                        // The Image supplies only colour and height; its visible width follows the
                        // enclosing grid's column.
                        BackgroundColor = todoColor,
                        HeightRequest = progressBarHeight
                    }
                }
            };
            Grid doneGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = new GridLength(0, GridUnitType.Absolute)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                Children =
                {
                    new Image
                    {
                        BackgroundColor = doneColor,
                        HeightRequest = progressBarHeight
                    }
                }
            };
            // OverDone segment; the add order below puts it at the back.
            Grid overDoneGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = new GridLength(0, GridUnitType.Absolute)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                Children =
                {
                    new Image
                    {
                        BackgroundColor = overDoneColor,
                        HeightRequest = progressBarHeight
                    }
                }
            };

            progressbarGrid.Children.Add(overDoneGrid);
            progressbarGrid.Children.Add(todoGrid);
            progressbarGrid.Children.Add(doneGrid);

            return progressbarGrid;
        }

        public static void UpdateProgressBarGrid(Grid progressBarGrid, double regularProgressBarWidth, double normalizedPercentage)
        {
            // The int cast truncates, e.g. 200 × 0.333 = 66.6 becomes 66; the int then converts
            // implicitly to an absolute GridLength.
            GetProgressBarGridElement(progressBarGrid, ProgressBarType.Done).ColumnDefinitions[0].Width = (int)(regularProgressBarWidth * System.Math.Min(normalizedPercentage, 1));
            GetProgressBarGridElement(progressBarGrid, ProgressBarType.Todo).ColumnDefinitions[0].Width = (int)regularProgressBarWidth;
            // No cap here, unlike Done, so a ratio above 1 makes OverDone wider than the track.
            GetProgressBarGridElement(progressBarGrid, ProgressBarType.OverDone).ColumnDefinitions[0].Width = (int)(regularProgressBarWidth * normalizedPercentage);
        }

        private static Grid GetProgressBarGridElement(Grid progressBarGrid, ProgressBarType progressBarType)
        {
            // Index 0 also serves as the fallback for any value outside the three named members,
            // which lands on the OverDone grid.
            int index = 0;
            if (progressBarType == ProgressBarType.OverDone)
            {
                index = 0;
            }
            else if (progressBarType == ProgressBarType.Todo)
            {
                index = 1;
            }
            else if (progressBarType == ProgressBarType.Done)
            {
                index = 2;
            }

            // The as cast yields null if the child at that index is not a Grid, and callers then
            // fail on ColumnDefinitions.
            return progressBarGrid.Children[index] as Grid;
        }

        public static Grid CreateSummaryProgressBarGrid(int progressBarHeight, int progressBarWidth, DesignStylePage designStylePage)
        {
            int pictogramWidth = ObvaDexManager.StatusPictogramWidth;
            Thickness padding = designStylePage.PaddingPlatform;
            // Platform padding plus 5 on every side; e.g. a padding of 10,8,10,8 gives
            // 15,13,15,13. It is used as the grid's Padding, while Margin adds the same horizontal
            // inset and no vertical margin.
            Thickness summaryLabelMargin = new Thickness(padding.Left + 5, padding.Top + 5, padding.Right + 5, padding.Bottom + 5);
            var summaryProgressBarGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(padding.Left + 5, 0, padding.Right + 5, 0),
                Padding = summaryLabelMargin,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = new GridLength(pictogramWidth, GridUnitType.Absolute)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            // Lock pictogram starts hidden; UpdateSummaryProgressBarGrid shows it only when the
            // row is locked.
            Image lockImage = new Image
            {
                HeightRequest = pictogramWidth,
                WidthRequest = pictogramWidth,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(3),
                IsVisible = false,
            };
            // Text summary label
            LabelExtendedViewDefault summaryTextLabel = new LabelExtendedViewDefault(designStylePage.List.ItemTitleLineCount, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Padding = 0,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            UiHelper.ApplyFontFamily(summaryTextLabel.Label, designStylePage.List.ItemSubtitleFont);
            // Done summary label
            LabelExtendedViewDefault doneSummaryLabel = new LabelExtendedViewDefault(designStylePage.List.ItemTitleLineCount, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Large", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            // todo summary label
            LabelExtendedViewDefault todoSummaryLabel = new LabelExtendedViewDefault(designStylePage.List.ItemTitleLineCount, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            // progress bar
            Grid progressBarGrid = CreateProgressbarGrid(progressBarHeight, progressBarWidth);
            // The top margin of 5 separates the bar in row 1 from the labels above it.
            progressBarGrid.Margin = new Thickness(0, 5, 0, 0);

            // Children.Add(view, left, right, top, bottom) uses exclusive right and bottom, so
            // each label takes one cell of row 0. The add order makes these children indices 0 to
            // 4, which GetSummaryProgressBarGridLabel and GetSummaryProgressBarGrid read back by
            // position.
            summaryProgressBarGrid.Children.Add(lockImage, 0, 1, 0, 1);
            summaryProgressBarGrid.Children.Add(summaryTextLabel, 1, 2, 0, 1);
            summaryProgressBarGrid.Children.Add(doneSummaryLabel, 2, 3, 0, 1);
            summaryProgressBarGrid.Children.Add(todoSummaryLabel, 3, 4, 0, 1);
            // The bar spans columns 0 to 3 of row 1; column 4 holds no child.
            summaryProgressBarGrid.Children.Add(progressBarGrid, 0, 4, 1, 2);

            return summaryProgressBarGrid;
        }

        /// <summary>
        /// Refreshes a grid from CreateSummaryProgressBarGrid: lock state first, then the three
        /// texts as given, then the bar widths. The widths use the same rule as
        /// UpdateProgressBarGrid, repeated inline against the bar at child index 4.
        /// </summary>
        public static void UpdateSummaryProgressBarGrid(Grid summaryProgressBarGrid, double regularProgressBarWidth, double normalizedPercentage, bool isLocked, string text, string done, string todo)
        {
            // lock image
            if (!isLocked)
            {
                // Unlocked: hide the lock image and collapse column 0 to zero width so the title
                // label moves to the left edge.
                summaryProgressBarGrid.Children[0].IsVisible = false;
                summaryProgressBarGrid.ColumnDefinitions[0].Width = 0;
            }
            else
            {
                // Locked: show the image and give column 0 back the pictogram width it was created
                // with.
                summaryProgressBarGrid.Children[0].IsVisible = true;
                summaryProgressBarGrid.ColumnDefinitions[0].Width = ObvaDexManager.StatusPictogramWidth;
            }
            // Labels are located by position through GetSummaryProgressBarGridLabel, not by
            // reference.
            GetSummaryProgressBarGridLabel(summaryProgressBarGrid, SummaryLabelType.Done).Label.Text = done;
            GetSummaryProgressBarGridLabel(summaryProgressBarGrid, SummaryLabelType.Todo).Label.Text = todo;
            GetSummaryProgressBarGridLabel(summaryProgressBarGrid, SummaryLabelType.Text).Label.Text = text;
            ChangeLabelColorBasedOnLock(GetSummaryProgressBarGridLabel(summaryProgressBarGrid, SummaryLabelType.Done).Label, isLocked);

            var progressBarGrid = GetSummaryProgressBarGrid(summaryProgressBarGrid);
            GetProgressBarGridElement(progressBarGrid, ProgressBarType.Done).ColumnDefinitions[0].Width = (int)(regularProgressBarWidth * System.Math.Min(normalizedPercentage, 1d));
            GetProgressBarGridElement(progressBarGrid, ProgressBarType.Todo).ColumnDefinitions[0].Width = (int)regularProgressBarWidth;
            GetProgressBarGridElement(progressBarGrid, ProgressBarType.OverDone).ColumnDefinitions[0].Width = (int)(regularProgressBarWidth * normalizedPercentage);
        }

        /// <summary>
        /// Returns the nested progress bar, which the summary and travel-time layouts both add as
        /// their fifth child (index 4); null if that child is not a Grid.
        /// </summary>
        private static Grid GetSummaryProgressBarGrid(Grid summaryProgressBarGrid)
        {
            return summaryProgressBarGrid.Children[4] as Grid;
        }

        private static LabelExtendedViewDefault GetSummaryProgressBarGridLabel(Grid summaryProgressBarGrid, SummaryLabelType summaryLabelType)
        {
            int index = 0;
            if (summaryLabelType == SummaryLabelType.Text)
            {
                index = 1;
            }
            else if (summaryLabelType == SummaryLabelType.Done)
            {
                index = 2;
            }
            else if (summaryLabelType == SummaryLabelType.Todo)
            {
                index = 3;
            }

            return summaryProgressBarGrid.Children[index] as LabelExtendedViewDefault;
        }

        /// <summary>
        /// Wraps a CreateSummaryProgressBarGrid result (row 0, child index 0) above a horizontal
        /// stack of totals (row 1, child index 1). The totals are an additional-time pictogram and
        /// label, an expense pictogram and label, and a travel-time pictogram with two labels. The
        /// stack's add order must match SummaryTotalViewElement, because GetSummaryTotalElement
        /// casts that enum straight to a child index. All pictograms start hidden.
        /// </summary>
        public static Grid CreateSummaryProgressBarGridWithExpenseAndTravel(int progressBarHeight, int progressBarWidth, DesignStylePage designStylePage)
        {
            // A single Auto column sizes the wrapper to its widest child; row 0 sizes to the
            // summary and row 1 takes the remaining height.
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            var summaryProgressBar = CreateSummaryProgressBarGrid(progressBarHeight, progressBarWidth, designStylePage);
            grid.Children.Add(summaryProgressBar, 0, 0);

            // A fixed horizontal margin of 13 on both sides; unlike the summary above, the totals
            // row does not use PaddingPlatform.
            var stackLayoutTotals = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(13, 0, 13, 0),
                BackgroundColor = Color.Transparent
            };

            int pictoWidth = ObvaDexManager.StatusPictogramWidth;
            Image pictoAdditionalTime = new Image
            {
                HeightRequest = pictoWidth,
                WidthRequest = pictoWidth,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(26),
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = false
            };

            // Each Children.Add here assigns the next index: additional-time pictogram 0, label 1,
            // expense pictogram 2, label 3, travel pictogram 4, travel label 5, travel additional
            // label 6.
            stackLayoutTotals.Children.Add(pictoAdditionalTime);

            // A fixed WidthRequest from ObvaDexManager keeps the expense group at the same offset
            // in the horizontal stack whatever the additional-time text length.
            LabelExtendedViewDefault labAdditionalTime = new LabelExtendedViewDefault(1, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                Padding = 0,
                Margin = new Thickness(5, 0, 0, 0),
                WidthRequest = ObvaDexManager.AdditionalTimeLabelWidth,
                Label =
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            stackLayoutTotals.Children.Add(labAdditionalTime);

            Image pictoExpense = new Image
            {
                HeightRequest = pictoWidth,
                WidthRequest = pictoWidth,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(25),
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = false
            };
            stackLayoutTotals.Children.Add(pictoExpense);

            // Also fixed-width, so the travel-time group starts at the same offset in every row.
            LabelExtendedViewDefault labExpense = new LabelExtendedViewDefault(1, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                Padding = 0,
                Margin = new Thickness(5, 0, 0, 0),
                WidthRequest = ObvaDexManager.ExpenseLabelWidth,
                Label =
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            stackLayoutTotals.Children.Add(labExpense);

            Image pictoTravelTime = new Image
            {
                HeightRequest = pictoWidth,
                WidthRequest = pictoWidth,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(27),
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = false
            };
            stackLayoutTotals.Children.Add(pictoTravelTime);

            // The travel labels have no WidthRequest and use Start, so they size to their text.
            LabelExtendedViewDefault labTravelTime = new LabelExtendedViewDefault(1, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                Padding = 0,
                Margin = new Thickness(5, 0, 0, 0),
                Label =
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            stackLayoutTotals.Children.Add(labTravelTime);

            // Unlike the other totals, this label's background is the list item background colour
            // rather than transparent.
            LabelExtendedViewDefault labTravelAdditionalTime = new LabelExtendedViewDefault(1, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Padding = 0,
                Margin = new Thickness(5, 0, 0, 0),
                Label =
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            stackLayoutTotals.Children.Add(labTravelAdditionalTime);
            // The stack goes into row 1 as child index 1, which
            // UpdateSummaryProgressBarGridWithExpenseAndTravel reads back.
            grid.Children.Add(stackLayoutTotals, 0, 1);
            return grid;
        }

        /// <summary>
        /// Direct ordinal lookup: SummaryTotalViewElement values 0 to 6 equal the stack's add
        /// order, so reordering one without the other hits the wrong view.
        /// </summary>
        private static View GetSummaryTotalElement(StackLayout stackLayoutTotals, SummaryTotalViewElement summaryTotalViewElement)
        {
            return stackLayoutTotals.Children[(int)summaryTotalViewElement];
        }

        /// <summary>
        /// Updates both parts of a grid from CreateSummaryProgressBarGridWithExpenseAndTravel. The
        /// nested summary goes to UpdateSummaryProgressBarGrid. The totals row then gets its texts
        /// and visibility by group: the expense pictogram and label follow expenseVisible, and the
        /// travel pictogram plus both travel labels follow travelTimeVisible.
        /// </summary>
        public static void UpdateSummaryProgressBarGridWithExpenseAndTravel(Grid summaryProgressBarGrid, double regularProgressBarWidth, double normalizedPercentage, bool isLocked, string text, string done, string todo, string additionalTimeText, bool expenseVisible, string expenseText, bool travelTimeVisible, string travelTimeEffectiveText, string travelTimeAdditionalText, bool hideAdditional)
        {
            // Child 0 is the nested summary grid added first by the Create method.
            var summaryProgressbarGridElement = summaryProgressBarGrid.Children[0] as Grid;
            UpdateSummaryProgressBarGrid(summaryProgressbarGridElement, regularProgressBarWidth, normalizedPercentage, isLocked, text, done, todo);

            // Child 1 is the totals stack; the as cast gives null if it is not a StackLayout.
            var stackLayoutTotals = summaryProgressBarGrid.Children[1] as StackLayout;
            // Shown first, then hidden again when hideAdditional is set, so the net result is
            // visible = !hideAdditional. The additional-time label's IsVisible is never changed,
            // so it keeps its fixed width even when the pictogram is hidden.
            GetSummaryTotalElement(stackLayoutTotals, SummaryTotalViewElement.PictoAdditionalTime).IsVisible = true;
            (GetSummaryTotalElement(stackLayoutTotals, SummaryTotalViewElement.LabelAddtionalTime) as LabelExtendedViewDefault).Label.Text = additionalTimeText;
            if (hideAdditional)
            {
                GetSummaryTotalElement(stackLayoutTotals, SummaryTotalViewElement.PictoAdditionalTime).IsVisible = false;
            }

            // Pictogram and label toggle together; the text is written even when hidden, so it is
            // current once shown again.
            GetSummaryTotalElement(stackLayoutTotals, SummaryTotalViewElement.PictoExpense).IsVisible = expenseVisible;
            var expenseView = GetSummaryTotalElement(stackLayoutTotals, SummaryTotalViewElement.LabelExpense) as LabelExtendedViewDefault;
            expenseView.IsVisible = expenseVisible;
            expenseView.Label.Text = expenseText;

            // The travel pictogram and the effective-time label share travelTimeVisible.
            GetSummaryTotalElement(stackLayoutTotals, SummaryTotalViewElement.PictoTravelTime).IsVisible = travelTimeVisible;
            var travelTimeView = GetSummaryTotalElement(stackLayoutTotals, SummaryTotalViewElement.LabelTravelTime) as LabelExtendedViewDefault;
            travelTimeView.IsVisible = travelTimeVisible;
            travelTimeView.Label.Text = travelTimeEffectiveText;

            // The additional travel label also follows travelTimeVisible, not hideAdditional.
            var travelAdditionalTimeView = GetSummaryTotalElement(stackLayoutTotals, SummaryTotalViewElement.LabelTravelAdditionalTime) as LabelExtendedViewDefault;
            travelAdditionalTimeView.IsVisible = travelTimeVisible;
            travelAdditionalTimeView.Label.Text = travelTimeAdditionalText;
        }

        public static void ChangeLabelColorBasedOnLock(Label label, bool isLocked)
        {
            Color textColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.List.ItemTitleTextColor);
            Color lockColor = ObvaDexManager.LockColor;
        }

        /// <summary>
        /// Builds a single-row expense summary: lock pictogram, title, large right-aligned amount,
        /// and a status image in a fixed-width last column. Children are added as indices 0 to 3,
        /// which UpdateSummaryExpenseGrid and UpdateSummaryExpenseGridStatus address directly by
        /// number.
        /// </summary>
        public static Grid CreateSummaryExpenseGrid(DesignStylePage designStylePage)
        {
            int pictogramWidth = ObvaDexManager.StatusPictogramWidth;
            // numberOfPages is used only as the absolute width of the fourth column, which holds
            // the status image.
            int numberOfPages = 40;

            Thickness padding = designStylePage.PaddingPlatform;
            // Same padding rule as CreateSummaryProgressBarGrid: platform padding plus 5 per side.
            Thickness summaryLabelMargin = new Thickness(padding.Left + 5, padding.Top + 5, padding.Right + 5, padding.Bottom + 5);
            var summaryExpenseGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(padding.Left + 5, 0, padding.Right + 5, 0),
                Padding = summaryLabelMargin,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = new GridLength(pictogramWidth, GridUnitType.Absolute)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(numberOfPages, GridUnitType.Absolute)},
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            // Starts hidden; UpdateSummaryExpenseGrid shows it only when locked.
            Image lockImage = new Image
            {
                HeightRequest = pictogramWidth,
                WidthRequest = pictogramWidth,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(3),
                IsVisible = false,
            };
            // Title summary expense label
            LabelExtendedViewDefault titleSummaryExpenseLabel = new LabelExtendedViewDefault(designStylePage.List.ItemTitleLineCount, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Padding = 0,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            UiHelper.ApplyFontFamily(titleSummaryExpenseLabel.Label, designStylePage.List.ItemSubtitleFont);
            // amount summary label
            LabelExtendedViewDefault amountSummaryLabel = new LabelExtendedViewDefault(designStylePage.List.ItemTitleLineCount, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Large", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            // status expense image
            Image statusExpenseImage = new Image
            {
                HeightRequest = pictogramWidth,
                WidthRequest = pictogramWidth,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(8),
                IsVisible = false,
            };

            // The index order (lock 0, title 1, amount 2, status 3) is read back by number in the
            // update methods.
            summaryExpenseGrid.Children.Add(lockImage, 0, 1, 0, 1);
            summaryExpenseGrid.Children.Add(titleSummaryExpenseLabel, 1, 2, 0, 1);
            summaryExpenseGrid.Children.Add(amountSummaryLabel, 2, 3, 0, 1);
            // The status image starts hidden with picture index 8, the one
            // UpdateSummaryExpenseGridStatus uses for Done.
            summaryExpenseGrid.Children.Add(statusExpenseImage, 3, 4, 0, 1);

            return summaryExpenseGrid;
        }

        /// <summary>
        /// Refreshes a grid from CreateSummaryExpenseGrid: the title goes to child 1 and the amount
        /// to child 2. The status defaults to Done (0). The status image is made visible at the end
        /// whichever status is passed.
        /// </summary>
        public static void UpdateSummaryExpenseGrid(Grid summaryExpenseGrid, bool isLocked, string text, string amount, int summaryExpenseStatusType = (int)SummaryExpenseStatusType.Done)
        {
            // lock image
            if (!isLocked)
            {
                // Unlocked: hide the lock image and collapse its column so the title starts at the
                // left padding.
                summaryExpenseGrid.Children[0].IsVisible = false;
                summaryExpenseGrid.ColumnDefinitions[0].Width = 0;
            }
            else
            {
                summaryExpenseGrid.Children[0].IsVisible = true;
                summaryExpenseGrid.ColumnDefinitions[0].Width = ObvaDexManager.StatusPictogramWidth;
            }

            ChangeLabelColorBasedOnLock((summaryExpenseGrid.Children[2] as LabelExtendedViewDefault).Label, isLocked);
            ((summaryExpenseGrid.Children[1] as LabelExtendedViewDefault)).Label.Text = text;
            ((summaryExpenseGrid.Children[2] as LabelExtendedViewDefault)).Label.Text = amount;

            // An int other than Done or Waiting leaves the previous picture in place, and the
            // image is still shown next.
            UpdateSummaryExpenseGridStatus(summaryExpenseGrid, summaryExpenseStatusType);
            (summaryExpenseGrid.Children[3] as Image).IsVisible = true;
        }

        /// <summary>
        /// Sets the status picture by value: Done uses picture index 8 and Waiting index 9. Any
        /// other value changes nothing, and visibility is not touched here.
        /// </summary>
        public static void UpdateSummaryExpenseGridStatus(Grid summaryExpenseGrid, int summaryExpenseStatusType)
        {
            if ((SummaryExpenseStatusType)summaryExpenseStatusType == SummaryExpenseStatusType.Done)
            {
                (summaryExpenseGrid.Children[3] as Image).Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(8);
            }
            else if ((SummaryExpenseStatusType)summaryExpenseStatusType == SummaryExpenseStatusType.Waiting)
            {
                (summaryExpenseGrid.Children[3] as Image).Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(9);
            }
        }

        /// <summary>
        /// Collapses the grid by hiding it and zeroing its only row. Nothing in this class sets
        /// IsVisible back or restores the row height, so a later UpdateSummaryExpenseGrid call
        /// leaves the grid hidden.
        /// </summary>
        public static void HideSummaryExpenseGrid(Grid summaryExpenseGrid)
        {
            summaryExpenseGrid.IsVisible = false;
            summaryExpenseGrid.RowDefinitions[0].Height = 0;
        }

        public static Grid CreateTravelTimeProgressBarGrid(int progressBarHeight, int progressBarWidth, DesignStylePage designStylePage, System.Action<System.TimeSpan> travelTimeChanged)
        {
            int pictogramWidth = ObvaDexManager.StatusPictogramWidth;
            Thickness padding = designStylePage.PaddingPlatform;
            Thickness summaryLabelMargin = new Thickness(padding.Left + 5, padding.Top + 5, padding.Right + 5, padding.Bottom + 5);
            var summaryProgressBarGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(padding.Left + 5, 0, padding.Right + 5, 0),
                Padding = summaryLabelMargin,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = new GridLength(pictogramWidth, GridUnitType.Absolute)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                }
            };

            Image lockImage = new Image
            {
                HeightRequest = pictogramWidth,
                WidthRequest = pictogramWidth,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(3),
                IsVisible = false,
            };
            // Text summary label
            LabelExtendedViewDefault summaryTextLabel = new LabelExtendedViewDefault(designStylePage.List.ItemTitleLineCount, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Padding = 0,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            UiHelper.ApplyFontFamily(summaryTextLabel.Label, designStylePage.List.ItemSubtitleFont);
            // Done summary label
            LabelExtendedViewDefault doneSummaryLabel = new LabelExtendedViewDefault(designStylePage.List.ItemTitleLineCount, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Large", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            // todo summary label
            LabelExtendedViewDefault todoSummaryLabel = new LabelExtendedViewDefault(designStylePage.List.ItemTitleLineCount, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            // progress bar
            Grid progressBarGrid = CreateProgressbarGrid(progressBarHeight, progressBarWidth, ObvaDexManager.TodoProgressBarColor, ObvaDexManager.TodoProgressBarColor, ObvaDexManager.OverdoneProgressBarColor);
            progressBarGrid.Margin = new Thickness(0, 5, 0, 0);
            // TRAVEL TIME
            // title travel time label
            LabelExtendedViewDefault titleTravelTimeLabel = new LabelExtendedViewDefault(2, designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Padding = 0,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            // The travel title label is built with a line count of 2 instead of
            // ItemTitleLineCount, and it also gets the subtitle font.
            UiHelper.ApplyFontFamily(titleTravelTimeLabel.Label, designStylePage.List.ItemSubtitleFont);
            // time picker travel time
            TimePicker travelTimePicker = new TimePickerExtended
            {
                HorizontalOptions = LayoutOptions.Center,
                Time = new System.TimeSpan(),
                Format = "HH:mm",
                Margin = UiHelper.DeviceOnPlatform(new Thickness(5), new Thickness(0), new Thickness(0)),
                IsVisible = false,
            };
            // Forwards each Time change to travelTimeChanged; a null callback is skipped.
            // Xamarin.Forms raises PropertyChanged when a bindable property's value changes, so
            // the callback also fires when UpdateSummaryTravelTimeGrid assigns a different Time,
            // not only on user edits. The picker starts hidden at 00:00 in HH:mm format.
            travelTimePicker.PropertyChanged += (sender, e) =>
            {
                // Filters out the picker's other property changes, such as the IsVisible and
                // IsEnabled updates.
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    var selectedItem = (sender as TimePicker).Time;
                    travelTimeChanged?.Invoke(selectedItem);
                }
            };

            // Indices 0 to 4 mirror CreateSummaryProgressBarGrid; 5 and 6 are the row-2 title and
            // picker, matching SummaryTravelTimeViewElement.LabelOverallTime and
            // EditorOverallTime.
            summaryProgressBarGrid.Children.Add(lockImage, 0, 1, 0, 1);
            summaryProgressBarGrid.Children.Add(summaryTextLabel, 1, 2, 0, 1);
            summaryProgressBarGrid.Children.Add(doneSummaryLabel, 2, 3, 0, 1);
            summaryProgressBarGrid.Children.Add(todoSummaryLabel, 3, 4, 0, 1);
            summaryProgressBarGrid.Children.Add(progressBarGrid, 0, 4, 1, 2);
            // Row 2 uses only columns 1 and 2.
            summaryProgressBarGrid.Children.Add(titleTravelTimeLabel, 1, 2, 2, 3);
            summaryProgressBarGrid.Children.Add(travelTimePicker, 2, 3, 2, 3);

            return summaryProgressBarGrid;
        }

        /// <summary>
        /// Refreshes a grid from CreateTravelTimeProgressBarGrid. When travelTimeActive is false
        /// the whole grid is hidden and nothing else is touched, so labels and picker keep earlier
        /// values until the next active call. Otherwise it applies lock state, texts and bar widths
        /// as UpdateSummaryProgressBarGrid does. It then shows or hides the row-2 label and picker
        /// by travelTimeOverallActive.
        /// </summary>
        public static void UpdateSummaryTravelTimeGrid(Grid summaryProgressBarGrid, bool travelTimeActive, bool isLocked, string labelTravelTimeSummary, string done, string todo, double regularProgressBarWidth, double normalizedPercentage, bool travelTimeOverallActive, string labelTravelTimeOverall, System.TimeSpan travelTimeNotLinkedToWorkTime)
        {
            if (!travelTimeActive)
            {
                summaryProgressBarGrid.IsVisible = false;
                return;
            }
            // Visibility is restored here because an earlier inactive call may have hidden the
            // grid.
            summaryProgressBarGrid.IsVisible = true;

            // lock image
            if (!isLocked)
            {
                // Same lock handling as the other summaries, addressed through PictoLock, whose
                // value 0 is the lock image.
                summaryProgressBarGrid.Children[(int)SummaryTravelTimeViewElement.PictoLock].IsVisible = false;
                summaryProgressBarGrid.ColumnDefinitions[0].Width = 0;
            }
            else
            {
                summaryProgressBarGrid.Children[(int)SummaryTravelTimeViewElement.PictoLock].IsVisible = true;
                summaryProgressBarGrid.ColumnDefinitions[0].Width = ObvaDexManager.StatusPictogramWidth;
            }
            // LabelTravelTimeTotal has value 1, the title label in row 0; labelTravelTimeSummary
            // goes there.
            var titleLabel = GetTravelTimeElement(summaryProgressBarGrid, SummaryTravelTimeViewElement.LabelTravelTimeTotal) as LabelExtendedViewDefault;
            ChangeLabelColorBasedOnLock(titleLabel.Label, isLocked);

            titleLabel.Label.Text = labelTravelTimeSummary;
            GetSummaryProgressBarGridLabel(summaryProgressBarGrid, SummaryLabelType.Done).Label.Text = done;
            GetSummaryProgressBarGridLabel(summaryProgressBarGrid, SummaryLabelType.Todo).Label.Text = todo;
            var progressBarGrid = GetSummaryProgressBarGrid(summaryProgressBarGrid);
            GetProgressBarGridElement(progressBarGrid, ProgressBarType.Done).ColumnDefinitions[0].Width = (int)(regularProgressBarWidth * System.Math.Min(normalizedPercentage, 1d));
            GetProgressBarGridElement(progressBarGrid, ProgressBarType.Todo).ColumnDefinitions[0].Width = (int)regularProgressBarWidth;
            GetProgressBarGridElement(progressBarGrid, ProgressBarType.OverDone).ColumnDefinitions[0].Width = (int)(regularProgressBarWidth * normalizedPercentage);

            // LabelOverallTime is 5, the row-2 title label.
            var travelOverallTimeLabel = GetTravelTimeElement(summaryProgressBarGrid, SummaryTravelTimeViewElement.LabelOverallTime) as LabelExtendedViewDefault;
            travelOverallTimeLabel.IsVisible = travelTimeOverallActive;
            travelOverallTimeLabel.Label.Text = labelTravelTimeOverall;

            // EditorOverallTime is 6, the picker. A locked row keeps the picker visible when
            // overall time is active, but disables it. Assigning Time can raise the change
            // callback given at creation.
            var travelTimePicker = GetTravelTimeElement(summaryProgressBarGrid, SummaryTravelTimeViewElement.EditorOverallTime) as TimePicker;
            travelTimePicker.IsVisible = travelTimeOverallActive;
            travelTimePicker.IsEnabled = !isLocked;
            travelTimePicker.Time = travelTimeNotLinkedToWorkTime;
        }

        /// <summary>
        /// Casts the enum straight to a child index. In this class it is called with
        /// LabelTravelTimeTotal (1), LabelOverallTime (5) and EditorOverallTime (6).
        /// </summary>
        private static View GetTravelTimeElement(Grid travelTimeGrid, SummaryTravelTimeViewElement summaryTravelTimeViewElement)
        {
            return travelTimeGrid.Children[(int)summaryTravelTimeViewElement];
        }

        /// <summary>
        /// Segment identities for GetProgressBarGridElement; the ordinals do not match child
        /// positions, so lookups go through that method rather than a cast.
        /// </summary>
        private enum ProgressBarType
        {
            Done,
            OverDone,
            Todo,
        }

        /// <summary>
        /// Expense status passed as an int to the expense update methods; Done is 0 and is the
        /// default, Waiting is 1.
        /// </summary>
        public enum SummaryExpenseStatusType
        {
            Done,
            Waiting
        }

        /// <summary>
        /// Label identities for GetSummaryProgressBarGridLabel, whose indices are each ordinal plus
        /// one to skip the lock image.
        /// </summary>
        private enum SummaryLabelType
        {
            Text,
            Done,
            Todo
        }

        /// <summary>
        /// Ordinals 0 to 6 are the totals stack's child indices, in the order the Create method
        /// adds them.
        /// </summary>
        private enum SummaryTotalViewElement
        {
            PictoAdditionalTime,
            LabelAddtionalTime,
            PictoExpense,
            LabelExpense,
            PictoTravelTime,
            LabelTravelTime,
            LabelTravelAdditionalTime
        }

        /// <summary>
        /// Ordinals are read as child indices of the travel-time grid; LabelOverallTime and
        /// EditorOverallTime at 5 and 6 match the row-2 children.
        /// </summary>
        private enum SummaryTravelTimeViewElement
        {
            PictoLock,
            LabelTravelTimeTotal,
            TotalTime,
            ProgressBar,
            ExpectedTime,
            LabelOverallTime,
            EditorOverallTime
        }
    }
}
