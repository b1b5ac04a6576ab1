/*
 * Draws one search-result row as a single label bound to the row's Text property, styled from a
 * DesignStylePage. The cell is created through its parameterless constructor, so the style arrives
 * through the static CurrentDesign, which each instance copies when it is built. The label sits in
 * a padded grid, inside a stack layout stretched over a relative layout. When the style asks for
 * item borders, a coloured 2-unit frame wraps the row.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Resources;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    public class SearchListCell : ViewCell
    {
        /// <summary>
        /// A per-cell copy, so changing the static later affects only cells created afterwards.
        /// </summary>
        private readonly DesignStylePage currentDesign;

        /// <summary>
        /// Must be set before the list view creates any cell, or the constructor copies whatever
        /// value it holds.
        /// </summary>
        public static DesignStylePage CurrentDesign
        {
            get;
            set;
        }

        public SearchListCell()
        {
            currentDesign = CurrentDesign;
            View = BuildCellView();
        }
        private View BuildCellView()
        {
            DesignStylePage designStyle = currentDesign;

            // 2 units when the style has item borders, 0 otherwise; used as the border view's
            // padding.
            int borderWidth = designStyle.List.ItemHasBorder ? 2 : 0;
            Thickness pagePadding = designStyle.PaddingPlatform;
            // Adds 5 to each side of the page padding, so a page padding of 10 becomes 15.
            Thickness smallPadding = new Thickness(pagePadding.Left + 5, pagePadding.Top + 5, pagePadding.Right + 5, pagePadding.Bottom + 5);

            RelativeLayout listItemRelativeLayout = new RelativeLayout { IsClippedToBounds = true, BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.List.BackgroundColor) };

            StackLayoutDefault fieldStackLayout = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Item text grid
            Grid itemTextGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = smallPadding,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,

                IsClippedToBounds = true,

                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },

                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            var itemTitleLabel = new LabelExtendedViewDefault(designStyle.List.ItemTitleLineCount, designStyle)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.List.ItemBackgroundColor),
                IsClippedToBounds = true,

                Label =
                {
                    FontSize = SpecificUiConstants.ListItemTitleTextSize,
                    TextColor = DesignStyleHelper.ConvertFromHex(designStyle.List.ItemTitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };

            // The text comes from the binding context's Text property, such as
            // SearchCellElement.Text.
            itemTitleLabel.Label.SetBinding(Label.TextProperty, "Text");

            itemTextGrid.Children.Add(itemTitleLabel, 0, 0);

            fieldStackLayout.Children.Add(itemTextGrid);

            ContentView contentViewLine = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.List.BackgroundColor),
                Padding = 0
            };

            // Constant origin constraints and parent-relative size constraints make the stack
            // cover the whole relative layout.
            listItemRelativeLayout.Children.Add(fieldStackLayout,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            

            // The border colour is the background of a wrapper padded by borderWidth, so it shows
            // as a 2-unit frame around the row.
            if (designStyle.List.ItemHasBorder)
            {
                ContentView borderItemContentView = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.List.ItemBorderColor),
                    Padding = borderWidth,
                    Content = listItemRelativeLayout
                };
                contentViewLine.Content = borderItemContentView;
            }
            else
            {
                contentViewLine.Content = listItemRelativeLayout;
            }

            // The outer view carries the list background colour around the row, with or without a
            // border.
            return contentViewLine;
        }

    }
}
