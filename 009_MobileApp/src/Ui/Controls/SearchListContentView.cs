/*
 * Builds one list row for search results: a label bound to the item's Text property, inside a
 * fixed-height container colored from a design style page. The design is read from the static
 * CurrentDesign when each view is constructed. CurrentDesign therefore has to be set before rows
 * are created, and a later change affects only rows built after it.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Defaults;
using MobileApp.Specific.Ui;

namespace MobileApp.Ui.Controls;

public class SearchListContentView : ContentView
{
    public static DesignStylePage CurrentDesign { get; set; }

    /// <summary>
    /// Copy of the static design taken at construction; BuildCellView dereferences it without a
    /// null check.
    /// </summary>
    private readonly DesignStylePage currentDesign;

    public SearchListContentView(int rowHeight)
    {
        currentDesign = CurrentDesign;
        Content = BuildCellView(rowHeight);
    }

    private ContentView BuildCellView(int rowHeight)
    {
        var designStylePage = currentDesign;

        // The border width becomes the padding of the colored frame below; it is 0 when the item
        // has no border.
        var border = designStylePage.List.ItemHasBorder ? 2 : 0;

        var padding = designStylePage.PaddingPlatform;
        // Five units are added to each side of the platform padding, so a left padding of 10
        // becomes 15.
        var totalPadding = new Thickness(padding.Left + 5, padding.Top + 5, padding.Right + 5, padding.Bottom + 5);

        var cell = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            },
            IsClippedToBounds = true,
            BackgroundColor = designStylePage.List.BackgroundColor.ConvertFromHex()
        };

        var titleGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Padding = totalPadding,
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 0,
            RowSpacing = 0,
            BackgroundColor = Colors.Transparent,
            IsClippedToBounds = true
        };

        var labelTitle = new LabelDefault(designStylePage)
        {
            MaxLines = designStylePage.List.ItemTitleLineCount,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = designStylePage.List.ItemBackgroundColor.ConvertFromHex(),
            FontSize = SpecificUiConstants.ListItemTitleTextSize,
            TextColor = designStylePage.List.ItemTitleTextColor.ConvertFromHex(),
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center
        };
        
        // The text comes from the BindingContext's Text property, so every item bound to this row
        // needs one.
        labelTitle.SetBinding(Label.TextProperty, "Text");
       
        titleGrid.Add(labelTitle, 0, 0);

        // Only this outer view takes rowHeight; the inner grids fill it.
        var contentView = new ContentView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            HeightRequest = rowHeight,
            BackgroundColor = designStylePage.List.BackgroundColor.ConvertFromHex(),
            Padding = 0
        };

        cell.Add(titleGrid, 0, 0);

        // With a border, the cell sits inside a view filled with the border color and padded by 2,
        // so that color shows as a 2-unit frame around the cell.
        if (designStylePage.List.ItemHasBorder)
        {
            var frame = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = designStylePage.List.ItemBorderColor.ConvertFromHex(),
                Padding = border,
                Content = cell
            };

            contentView.Content = frame;
        }
        else
        {
            contentView.Content = cell;
        }

        return contentView;
    }
}
