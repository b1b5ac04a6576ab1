/*
 * Shows a set of page elements as rows of a collection view, styled from the element's own design
 * page or, without an element, from the current content's default page design. The constructor
 * copies list colours and thumbnail settings onto every child, fixes one row height and picks a
 * cell template: news, news with an icon and a right-hand image, wide thumbnail, favourites, or
 * normal. The static BuildCellView and BuildCellViewNewsIconLeftImageRight lay out each row as a
 * grid, optionally framed by a border grid, inside a fixed-height outer grid with optional
 * separators. A selected or tapped row creates a child page, pushes it on the stored navigation
 * and then clears the selection. For favourites the inherited Command rereads the rows, and the
 * page activation hooks run it again, while HeightToApply tells the parent how tall the list must
 * be.
 */
using System;
using System.Linq;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Rest.Api;
using MobileApp.Logic.Services;
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using MobileApp.Ui.Converters;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Elements;

/// <summary>
/// Acts as a view element child of a page, so the parent asks it for its height and notifies it
/// when the page is activated again, after a child page is popped, when it appears and when it is
/// destroyed.
/// </summary>
public class ListElement : RefreshCollectionViewDefault, IViewElementChild, IElementParentPageEvent
{
    /// <summary>
    /// Chooses how BuildCellView lays out a row: News only switches the thumbnail binding to
    /// ThumbImageForNews, while WideThumbnail also removes the thumbnail column, stretches the
    /// image over the whole row and drops the accessory.
    /// </summary>
    public enum CellType
    {
        Normal,
        WideThumbnail,
        News
    }

    /// <summary>
    /// Thickness of the top and bottom separator lines in every cell, picked per platform through
    /// UiHelper.DeviceOnPlatform; because it is static and settable, a new value only affects cells
    /// built after the change.
    /// </summary>
    public static double SeparatorWidth { get; set; } = UiHelper.DeviceOnPlatform(0.3, 0.1);

    /// <summary>
    /// Applied on every side of a bordered row, so it is subtracted twice from the height left for
    /// the row content.
    /// </summary>
    public const double BorderWidth = 2;
    /// <summary>
    /// Width given to the chevron accessory, and also the extra right margin added to each label so
    /// the text stops before the chevron.
    /// </summary>
    internal const int AccessoryWidth = 30;
    /// <summary>
    /// Kept so the activation hooks can check whether this list shows favourites and must reread
    /// them.
    /// </summary>
    private DataContentPageElement? currentElementInstance;
    /// <summary>
    /// Read by BuildFavoriteEmptyHeader with the null-forgiving operator; the constructor sets it
    /// before it builds any header.
    /// </summary>
    private DesignStylePage? currentDesignStylePage;
    /// <summary>
    /// The items source of the list. The favourites refresh replaces this array, and its length
    /// drives HeightToApply.
    /// </summary>
    private DataContentPageElement[] childs;
    /// <summary>
    /// Fixed height of each row, set once in the constructor and captured by the cell templates.
    /// </summary>
    private int rowHeight;
    /// <summary>
    /// Height of the list header: zero unless a news banner or an empty-list message is shown; it
    /// is added to HeightToApply.
    /// </summary>
    private double headerHeight;
    /// <summary>
    /// Used to push the page that a tapped row opens.
    /// </summary>
    private Microsoft.Maui.Controls.INavigation navigation;

    /// <summary>
    /// A list of the content: its children (or the news given, forNews) as rows in the list style of the
    /// element's design, news rows for news, wide thumbnails when the element asks, and for the favourites the
    /// stored favourites, refreshed on a pull. A tapped row opens its page.
    /// </summary>
    public ListElement(Microsoft.Maui.Controls.INavigation navigation, DataContentPageElement? element, IViewElementParent parent, DataContentPageElement[] childs, bool forNews)
        : base(element != null ? element.DesignStylePageSafe() : LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
    {
        // Checked first so a null array throws before any style or layout work starts.
        ArgumentNullException.ThrowIfNull(childs, nameof(childs));
        this.navigation = navigation;
        currentElementInstance = element;
        // Recomputes the same design page as the base constructor argument, because that value
        // cannot be shared with the constructor body.
        var designStylePage = element != null ? element.DesignStylePageSafe() : LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
        currentDesignStylePage = designStylePage;
        this.childs = childs;
        // The cells bind to TitleListColor, SubtitleListColor and OptionalInfoListColor on each
        // item, so the list style's colours and thumbnail ratio and fit are written onto every
        // child before the array becomes the items source.
        foreach (var child in childs)
        {
            child.TitleListColorDefault = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor);
            child.SubtitleListColorDefault = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemSubtitleTextColor);
            child.OptionalInfoListColorDefault = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemOptionalTextColor);
            child.ItemThumbnailWidthRatioParentList = designStylePage.List.ItemThumbnailWidthRatio;
            child.ItemThumbnailFitParentList = designStylePage.List.ItemThumbnailFit;
        }

        VerticalOptions = LayoutOptions.Fill;
        HorizontalOptions = LayoutOptions.Fill;
        // Normal rows add the item's top and bottom padding, which BuildCellView places around the row's content.
        rowHeight = designStylePage.List.RowHeightPlatform;
        // Wide thumbnail rows keep the bare RowHeightPlatform. Other rows grow by the item
        // padding: for example RowHeightPlatform 60 with top and bottom padding of 5 each gives a
        // rowHeight of 70.
        if (element == null || !element.WideThumbnails)
        {
            rowHeight += (int)Math.Round(designStylePage.List.ItemPaddingPlatform.Top + designStylePage.List.ItemPaddingPlatform.Bottom);
        }

        // Both flags are true when there are no children. BuildCellView uses them to fix the
        // thumbnail column width for the whole list, and binds the width per item only when
        // neither flag holds.
        bool allItemsWithThumbnail = childs.All(c => !string.IsNullOrEmpty(c.ThumbImage));
        bool allItemsWithoutThumbnail = childs.All(c => string.IsNullOrEmpty(c.ThumbImage));
        var list = CollectionViewDefault;
        // News is checked first, so a news list ignores WideThumbnails and the favourite subtype.
        if (forNews)
        {
            // The icon-left template gets the whole child array because it decides once, for every
            // row, whether the icon column is shown.
            if (designStylePage.News != null && designStylePage.News.NewTemplate == MobileApp.DataObjects.Enums.DesignStyleNewTemplateType.IconLeftImageRight)
                list.ItemTemplate = new DataTemplate(() => new ListCellForNewsIconLeftImageRight(designStylePage, childs, rowHeight));
            else
                list.ItemTemplate = new DataTemplate(() => new ListCellForNews(designStylePage, rowHeight, allItemsWithThumbnail, allItemsWithoutThumbnail));

            // A configured banner takes precedence over the empty message, so an empty news list
            // with a banner shows only the banner, and the header height becomes BannerHeight.
            if (designStylePage.News != null && !string.IsNullOrEmpty(designStylePage.News.BannerPath))
            {
                list.Header = BuildBannerPathHeader(designStylePage.News);
                headerHeight = designStylePage.News.BannerHeight;
            }
            else if (childs.Length == 0)
            {
                // The empty-news message takes exactly one row's height, which HeightToApply then
                // counts as the header.
                headerHeight = rowHeight;
                list.Header = BuildFavoriteEmptyHeader(GlobalResources.NoNews, headerHeight);
            }
        }
        else if (element != null && element.WideThumbnails)
        {
            // Wide thumbnail rows use the unpadded rowHeight computed above.
            list.ItemTemplate = new DataTemplate(() => new ListCellWideThumbnail(designStylePage, rowHeight, allItemsWithThumbnail, allItemsWithoutThumbnail));
        }
        else if (element != null && element.Subtype == (int)ElementSubType.Favorite)
        {
            // The favourites are read again on each refresh (a pull, or a favourite removed from its row).
            IsRefreshEnabled = true;
            // Rereads the stored favourites with this page's design, swaps the items source and
            // rebuilds the header, because the number of rows may have changed. It then stops the
            // refresh indicator. The same command runs after a swipe delete and from the
            // activation hooks.
            Command = new Command(() =>
            {
                this.childs = FavoritesHandler.BuildPageElementFavoriteArray(designStylePage);
                list.ItemsSource = this.childs;
                // An empty favourites list gets a one-row header, so with a rowHeight of 70
                // HeightToApply yields 0 + 70 + 2 = 72. A non-empty list drops the header and its
                // height.
                headerHeight = this.childs.Length == 0 ? rowHeight : 0;
                list.Header = this.childs.Length == 0 ? BuildFavoriteEmptyHeader(GlobalResources.FavoriteInfo, headerHeight) : null;
                IsRefreshing = false;
            });
            // The favourite cell gets the selection handler directly because its rows are opened
            // by a tap recognizer inside a swipe view. It also gets the command so a delete can
            // reread the list.
            list.ItemTemplate = new DataTemplate(() => new ListCellFavorite(designStylePage, rowHeight, ListViewItemCurrentSelectionChanged, Command));
            // Shows the same empty message on first display that the refresh command shows when it
            // finds no favourites.
            if (childs.Length == 0)
            {
                headerHeight = rowHeight;
                list.Header = BuildFavoriteEmptyHeader(GlobalResources.FavoriteInfo, headerHeight);
            }
        }
        else
        {
            // Every list that is not news, wide thumbnail or favourites uses normal rows.
            list.ItemTemplate = new DataTemplate(() => new ListCell(designStylePage, rowHeight, allItemsWithThumbnail, allItemsWithoutThumbnail));
        }

        // Subscribed before the items are assigned. Every selection goes through
        // ListViewItemCurrentSelectionChanged.
        list.SelectionChanged += ListViewItemSelectionChanged;
        // Here this.childs is still the array passed in. For favourites, later refreshes replace
        // both the field and the items source together.
        list.ItemsSource = this.childs;
    }

    /// <summary>
    /// Builds a one-cell grid of the requested height with a centred message label, used for an
    /// empty news list and an empty favourites list. The grid takes ItemBackgroundColor and the
    /// label takes ItemBackgroundColorReal.
    /// </summary>
    private Grid BuildFavoriteEmptyHeader(string information, double headerHeight)
    {
        var designStylePage = currentDesignStylePage!;
        var headerGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            ColumnDefinitions =
            {
                 new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions =
            {
                 new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            },
            HeightRequest = headerHeight,
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemBackgroundColor)
        };

        // Uses the list item title size, font and colour so the message matches the rows around
        // it.
        var informationLabel = new LabelDefault(designStylePage)
        {
            Text = information,
            FontSize = SpecificUiConstants.ListItemTitleTextSize,
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemBackgroundColorReal),
   
            TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor),
            VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
            HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center
        };

        headerGrid.Add(informationLabel, 0, 0);

        return headerGrid;
    }

    /// <summary>
    /// Builds the news banner header. BannerFillZone wins and gives AspectFill; otherwise
    /// BannerIsFullWidth gives Fill; otherwise the image keeps AspectFit.
    /// </summary>
    private static Microsoft.Maui.Controls.VerticalStackLayout BuildBannerPathHeader(DesignStyleNews designStyleNews)
    {
        Aspect bannerAspect = Aspect.AspectFit;
        if (designStyleNews.BannerFillZone)
        {
            bannerAspect = Aspect.AspectFill;
        }
        else if (designStyleNews.BannerIsFullWidth)
        {
            bannerAspect = Aspect.Fill;
        }

        // The banner image is built from its path and from the absolute path that
        // ExternalApi.PictureAbsolutePath resolves for it.
        var bannerImage = UiHelper.BuildImage(designStyleNews.BannerPath, ExternalApi.PictureAbsolutePath(designStyleNews.BannerPath), bannerAspect);
        bannerImage.HeightRequest = designStyleNews.BannerHeight;
        // The image is requested at the full device width and at BannerHeight, centred at the top
        // of the header.
        bannerImage.WidthRequest = UiHelper.DeviceWidth;
        bannerImage.HorizontalOptions = LayoutOptions.Center;
        bannerImage.VerticalOptions = LayoutOptions.Start;
        bannerImage.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleNews.BannerBackgroundColor);

        var vStackLayout = new VerticalStackLayout();
        vStackLayout.Padding = new Thickness(0);
        vStackLayout.HorizontalOptions = LayoutOptions.Fill;
        vStackLayout.BackgroundColor = Colors.Transparent;
        // The stack takes the image's height so the header's real height matches the headerHeight
        // that the constructor set to BannerHeight.
        vStackLayout.HeightRequest = bannerImage.HeightRequest;
        vStackLayout.Children.Add(bannerImage);

        return vStackLayout;
    }

    private void ListElement_Focused(object sender, Microsoft.Maui.Controls.FocusEventArgs e)
    {
    }

    /// <summary>
    /// Normal row: each time the template instantiates it, a fresh BuildCellView layout is built,
    /// and the row's item supplies the bindings.
    /// </summary>
    private class ListCell : ContentView
    {
        public ListCell(DesignStylePage designStylePage, int rowHeight, bool allItemsWithThumbnail, bool allItemsWithoutThumbnail)
        {
            var cell = BuildCellView(designStylePage, CellType.Normal, rowHeight, allItemsWithThumbnail, allItemsWithoutThumbnail);
            Content = cell;
        }
    }

    /// <summary>
    /// Favourite row: a normal cell built with thumbnails forced off, since passing false and true
    /// sets the thumbnail column width to 0. It is wrapped in a tag-carrying grid and a swipe view
    /// that offers a delete item.
    /// </summary>
    private class ListCellFavorite : ContentView
    {
        public ListCellFavorite(DesignStylePage designStylePage, int rowHeight, Action<object> selectionChangedAction, System.Windows.Input.ICommand refreshCommand)
        {
            var swipeView = new SwipeView();
            var cellView = BuildCellView(designStylePage, CellType.Normal, rowHeight, false, true);
            var viewWithTag = new ViewWithTag { View = cellView };
            // Must run after View is set, since it clears the grid and adds that view.
            viewWithTag.PreparerViewContainer();
            // Binds Tag to the row's own item so the tap handler can recover which element was
            // tapped.
            viewWithTag.SetBinding(ViewWithTag.TagProperty, new Microsoft.Maui.Controls.Binding("."));

            Microsoft.Maui.Controls.TapGestureRecognizer tapGestureRecognizer = new();
            tapGestureRecognizer.Tapped += (s, o) =>
            {
                // A tag that is not a DataContentPageElement, such as one not yet bound, is
                // ignored.
                if (((ViewWithTag)s!).Tag is DataContentPageElement dataContentPageElement)
                {
                    selectionChangedAction(dataContentPageElement);
                }
            };
            viewWithTag.GestureRecognizers.Add(tapGestureRecognizer);


            swipeView.Content = viewWithTag;

            var swipeItem = new SwipeItem()
            {
                Text = GlobalResources.Delete,
                IsDestructive = true
            };
            // The delete item carries the row's item as its command parameter, and the Clicked
            // handler reads it back.
            swipeItem.SetBinding(Microsoft.Maui.Controls.MenuItem.CommandParameterProperty, new Microsoft.Maui.Controls.Binding("."));
            swipeItem.Clicked += (object sender, EventArgs e) =>
            {
                var dataContentPageElement = (DataContentPageElement)((Microsoft.Maui.Controls.MenuItem)sender).CommandParameter;
                // Removes the favourite identified by linked page id, sort and subtitle, then
                // reruns the refresh command so the list is reread and the row disappears.
                FavoritesHandler.RemoveFromFavorites(dataContentPageElement.LinkedPageId, dataContentPageElement.FavoriteSort, dataContentPageElement.FavoriteSubTitle);
                refreshCommand.Execute(null);
            };

            // Placed among the swipe view's left items, the only swipe action on the row.
            swipeView.LeftItems.Add(swipeItem);

            Content = swipeView;
        }
    }

    /// <summary>
    /// News row: a normal layout that binds the thumbnail to ThumbImageForNews.
    /// </summary>
    private class ListCellForNews : ContentView
    {
        public ListCellForNews(DesignStylePage designStylePage, int rowHeight, bool allItemsWithThumbnail, bool allItemsWithoutThumbnail)
        {
            var cell = BuildCellView(designStylePage, CellType.News, rowHeight, allItemsWithThumbnail, allItemsWithoutThumbnail);
            Content = cell;
        }
    }

    /// <summary>
    /// News row with an icon on the left and the image on the right, built by
    /// BuildCellViewNewsIconLeftImageRight from the shared child array.
    /// </summary>
    private class ListCellForNewsIconLeftImageRight : ContentView
    {
        public ListCellForNewsIconLeftImageRight(DesignStylePage designStylePage, DataContentPageElement[] childs, int rowHeight)
        {
            var cell = BuildCellViewNewsIconLeftImageRight(designStylePage, childs, rowHeight);
            Content = cell;
        }
    }

    /// <summary>
    /// Wide thumbnail row: the image spans the whole row under a gradient, with no thumbnail column
    /// and no accessory.
    /// </summary>
    private class ListCellWideThumbnail : ContentView
    {
        public ListCellWideThumbnail(DesignStylePage designStylePage, int rowHeight, bool allItemsWithThumbnail, bool allItemsWithoutThumbnail)
        {
            var cell = BuildCellView(designStylePage, CellType.WideThumbnail, rowHeight, allItemsWithThumbnail, allItemsWithoutThumbnail);
            Content = cell;
        }
    }

    /// <summary>
    /// Adds the chevron to the last column, spanning all rows, and binds its visibility to the
    /// item's ElementType through ElementTypeVisibilityConverter. It returns true, and
    /// BuildCellView uses that result to decide whether to widen the label margins.
    /// </summary>
    internal static bool AddAccessory(Grid mainLayout, double width, double height, Microsoft.Maui.Graphics.Color backgroundColor)
    {
        var contentView = PrepareAccessory(width, height, backgroundColor);
        contentView.SetBinding(IsVisibleProperty, "ElementType", converter: new ElementTypeVisibilityConverter());
        mainLayout.AddWithSpan(contentView, 0, mainLayout.ColumnDefinitions.Count - 1, mainLayout.RowDefinitions.Count, 1);
        return true;
    }

    /// <summary>
    /// Builds the chevron icon for a row. The icon is white on dark backgrounds and dark slate grey
    /// on light ones, split at a luminosity of 0.6: a black background (luminosity 0) gets white,
    /// and a white one (1) gets dark slate grey.
    /// </summary>
    internal static ContentView PrepareAccessory(double width, double height, Microsoft.Maui.Graphics.Color backgroundColor)
    {
        Microsoft.Maui.Controls.Image accessoryImage = new()
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Aspect = Aspect.AspectFit,
            BackgroundColor = Colors.Transparent
        };

        FontImageSource iconFontImageSource = new()
        {
            FontFamily = "FA-Solid",
            Glyph = "\uf054",//etc-font-chevron-right
            Size = 20,
            Color = backgroundColor.GetLuminosity() <= 0.6
                ? Colors.White
                : Colors.DarkSlateGray
        };
        accessoryImage.Source = iconFontImageSource;
        // The icon is centred inside a box of the requested width and height, placed at the right
        // end with a margin of 5 on each side.
        ContentView accessoryContent = new ContentView()
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.End,
            BackgroundColor = Colors.Transparent,
            HeightRequest = height,
            WidthRequest = width,
            Margin = new Thickness(5, 5),
            Content = accessoryImage
        };

        return accessoryContent;
    }

    /// <summary>
    /// Builds one row layout. The content height is rowHeight minus twice the border and minus the
    /// thumbnail and item vertical padding. For example, rowHeight 70 with a border of 2, thumbnail
    /// padding 4 and 4 and item padding 5 and 5 gives 70 - 4 - 18 = 48. With a width ratio of 1.5
    /// the thumbnail width is 72, and column 0 becomes 72 + 2 + 4 + 4 = 82.
    /// </summary>
    public static View BuildCellView(DesignStylePage designStylePage, CellType type, int rowHeight, bool allItemsWithThumbnail, bool allItemsWithoutThumbnail)
    {
        var borderWidth = designStylePage.List.ItemHasBorder ? BorderWidth : 0;
        var rowContentHeight = rowHeight - 2 * borderWidth - (designStylePage.List.ItemThumbnailPaddingPlatform.Top + designStylePage.List.ItemThumbnailPaddingPlatform.Bottom + designStylePage.List.ItemPaddingPlatform.Top + designStylePage.List.ItemPaddingPlatform.Bottom);
        var width = rowContentHeight * designStylePage.List.ItemThumbnailWidthRatio;
        var column0Width = width + borderWidth + designStylePage.List.ItemThumbnailPaddingPlatform.Left + designStylePage.List.ItemThumbnailPaddingPlatform.Right;
        // Name of the item property the thumbnail image binds to. The switch below changes it for
        // wide thumbnails and news.
        var imagePath = "ThumbImageForList";
        var allowAccessory = !designStylePage.List.IsAccessoryHidden;
        switch (type)
        {
            case CellType.WideThumbnail:
                // -1 leaves the thumbnail without an explicit width request, since the wide image
                // is stretched over the row instead.
                width = -1;
                imagePath = "ThumbImageForListWideThumbnails";
                allowAccessory = false;
                break;
            case CellType.News:
                imagePath = "ThumbImageForNews";
                break;
        }
        // Column 0 holds the thumbnail and starts at an absolute width of 1 that later code
        // replaces. The star column holds all three labels in a single row, kept apart only by
        // their vertical placement.
        var mainLayout = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemBackgroundColor),
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            },
            Padding = 0
        };
        if (type == CellType.WideThumbnail)
        {
            // Wide thumbnails need no thumbnail column; the image spans both columns instead.
            mainLayout.ColumnDefinitions[0].Width = 0;
        }

        var thumb = new ImageDefault
        {
            Aspect = designStylePage.List.ItemThumbnailFit ? Aspect.AspectFit : Aspect.AspectFill,
            HeightRequest = rowContentHeight,
            WidthRequest = width,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            BackgroundColor = Colors.Transparent
        };
        thumb.SetBinding(Microsoft.Maui.Controls.Image.SourceProperty, imagePath);

        var textLabel = new LabelDefault(designStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center,
            FontSize = SpecificUiConstants.ListItemTitleTextSize,
            VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
            MaxLines = designStylePage.List.ItemTitleLineCount
        };
        textLabel.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, "TitleListColor");
        textLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, "TitleForList");
        UiHelper.ApplyFontFamily(textLabel, designStylePage.List.ItemTitleFont);

        // A title line count of 0 hides the label for good and skips its bindings. Otherwise both
        // its visibility (through StringVisibilityConverter) and its height follow the item's
        // TitleForList and TitleHeightForList.
        if (designStylePage.List.ItemTitleLineCount == 0)
        {
            textLabel.IsVisible = false;
        }
        else
        {
            textLabel.SetBinding(IsVisibleProperty, "TitleForList", converter: new StringVisibilityConverter());
            textLabel.SetBinding(HeightRequestProperty, "TitleHeightForList");
        }

        // The subtitle sits at the bottom of the shared cell. It starts at line count times
        // FontHeightSmall, a height that the SubtitleHeightForList binding replaces when lines are
        // allowed.
        var subtitleLabel = new LabelDefault(designStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.End,
            HeightRequest = designStylePage.List.ItemSubtitleLineCount * DataContentPageElement.FontHeightSmall,
            FontSize = SpecificUiConstants.ListItemSubtitleTextSize,
            VerticalTextAlignment = Microsoft.Maui.TextAlignment.End,
            MaxLines = designStylePage.List.ItemSubtitleLineCount
        };
        subtitleLabel.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, "SubtitleListColor");
        subtitleLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, "SubtitleForList");
        UiHelper.ApplyFontFamily(subtitleLabel, designStylePage.List.ItemSubtitleFont);
        if (designStylePage.List.ItemSubtitleLineCount == 0)
        {
            subtitleLabel.IsVisible = false;
        }
        else
        {
            subtitleLabel.SetBinding(IsVisibleProperty, "SubtitleForList", converter: new StringVisibilityConverter());
            subtitleLabel.SetBinding(HeightRequestProperty, "SubtitleHeightForList");
        }

        // The optional info sits at the top of the shared cell, sized the same way from its own
        // line count.
        var optionalLabel = new LabelDefault(designStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = designStylePage.List.ItemOptionalLineCount * DataContentPageElement.FontHeightSmall,
            FontSize = SpecificUiConstants.ListItemOptionalInfoTextSize,
            VerticalTextAlignment = Microsoft.Maui.TextAlignment.Start,
            MaxLines = designStylePage.List.ItemOptionalLineCount
        };
        optionalLabel.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, "OptionalInfoListColor");
        optionalLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, "OptionalInfoForList");
        UiHelper.ApplyFontFamily(optionalLabel, designStylePage.List.ItemOptionalFont);
        if (designStylePage.List.ItemOptionalLineCount == 0)
        {
            optionalLabel.IsVisible = false;
        }
        else
        {
            optionalLabel.SetBinding(IsVisibleProperty, "OptionalInfoForList", converter: new StringVisibilityConverter());
            optionalLabel.SetBinding(HeightRequestProperty, "OptionalInfoHeightForList");
        }

        // With only the optional line at the top, the title moves from the centre toward the
        // bottom. The fixed values are starting values only: the bindings then choose between
        // Center and End for each item from OptionalInfoForList through the given converters.
        if (optionalLabel.IsVisible && !subtitleLabel.IsVisible)
        {
            textLabel.VerticalOptions = LayoutOptions.End;
            textLabel.VerticalTextAlignment = Microsoft.Maui.TextAlignment.End;
            textLabel.SetBinding(View.VerticalOptionsProperty, "OptionalInfoForList", converter: new StringLayoutOptionsConverter(LayoutOptions.Center, LayoutOptions.End, string.Empty));
            textLabel.SetBinding(Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, "OptionalInfoForList",
                converter: new StringTextAlignmentConverter(Microsoft.Maui.TextAlignment.Center, Microsoft.Maui.TextAlignment.End, string.Empty));
        }
        else if (subtitleLabel.IsVisible && !optionalLabel.IsVisible)
        {
            textLabel.VerticalOptions = LayoutOptions.Start;
            textLabel.VerticalTextAlignment = Microsoft.Maui.TextAlignment.Start;
            textLabel.SetBinding(View.VerticalOptionsProperty, "SubtitleForList", converter: new StringLayoutOptionsConverter(LayoutOptions.Center, LayoutOptions.Start, string.Empty));
            textLabel.SetBinding(Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, "SubtitleForList", converter: new StringTextAlignmentConverter(Microsoft.Maui.TextAlignment.Center, Microsoft.Maui.TextAlignment.Start, string.Empty));
        }

        // The wide image fills the row, and a stretched gradient picture is layered over it. The
        // gradient shows only when a title can be shown, and then follows TitleForList.
        if (type == CellType.WideThumbnail)
        {
            var thumbImageForListWideThumbnailsAdvertBackground = new ImageDefault
            {
                Aspect = Aspect.Fill,
                HeightRequest = designStylePage.List.RowHeightPlatform,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                Source = PlatformHelper.Picture("gradient")
            };
            if (designStylePage.List.ItemTitleLineCount > 0)
            {
                thumbImageForListWideThumbnailsAdvertBackground.SetBinding(IsVisibleProperty, "TitleForList", converter: new StringVisibilityConverter());
            }
            else
            {
                thumbImageForListWideThumbnailsAdvertBackground.IsVisible = false;
            }
            thumb.WidthRequest = thumbImageForListWideThumbnailsAdvertBackground.WidthRequest;
            thumb.HorizontalOptions = LayoutOptions.Fill;
            thumb.VerticalOptions = LayoutOptions.Fill;
            // Both the image and the gradient span the two columns. The gradient is added later,
            // so it is drawn above the image.
            mainLayout.AddWithSpan(thumb, 0, 0, 1, 2);
            mainLayout.AddWithSpan(thumbImageForListWideThumbnailsAdvertBackground, 0, 0, 1, 2);
        }
        else
        {
            // The thumbnail padding becomes the image margin, which column0Width already includes.
            thumb.Margin = new Thickness(designStylePage.List.ItemThumbnailPaddingPlatform.Left, designStylePage.List.ItemThumbnailPaddingPlatform.Top, designStylePage.List.ItemThumbnailPaddingPlatform.Right, designStylePage.List.ItemThumbnailPaddingPlatform.Bottom);
            mainLayout.Add(thumb, 0, 0);
            thumb.SetBinding(IsVisibleProperty, "ThumbImage", converter: new StringVisibilityConverter());
            // With no thumbnails the column collapses to 0, and with all thumbnails it is fixed at
            // column0Width. A mixed list binds the width per item from ThumbImage through
            // StringDoubleConstantConverter with 0 and column0Width.
            if (allItemsWithoutThumbnail)
            {
                mainLayout.ColumnDefinitions[0].Width = 0;
            }
            else if (allItemsWithThumbnail)
            {
                mainLayout.ColumnDefinitions[0].Width = column0Width;
            }
            else
            {
                mainLayout.ColumnDefinitions[0].SetBinding(ColumnDefinition.WidthProperty, "ThumbImage", converter: new StringDoubleConstantConverter(0, column0Width));
            }
        }
        // Hidden labels are never added. The labels added later are drawn above the earlier ones
        // in the shared cell.
        if (optionalLabel.IsVisible)
        {
            mainLayout.Add(optionalLabel, 1, 0);
        }
        if (textLabel.IsVisible)
        {
            mainLayout.Add(textLabel, 1, 0);
        }
        if (subtitleLabel.IsVisible)
        {
            mainLayout.Add(subtitleLabel, 1, 0);
        }

        textLabel.BackgroundColor = Colors.Transparent;
        subtitleLabel.BackgroundColor = Colors.Transparent;
        optionalLabel.BackgroundColor = Colors.Transparent;
        // Wide thumbnails and styles with IsAccessoryHidden get no chevron.
        if (allowAccessory)
        {
            // The chevron box takes the full rowHeight, and its icon colour comes from the real
            // item background.
            allowAccessory = AddAccessory(mainLayout, AccessoryWidth, rowHeight, DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemBackgroundColorReal));
            if (allowAccessory)
            {
                // Each label's right margin grows by AccessoryWidth (30) so its text cannot run
                // under the chevron.
                textLabel.Margin = new Thickness(textLabel.Margin.Left, textLabel.Margin.Top, textLabel.Margin.Right + AccessoryWidth, textLabel.Margin.Bottom);
                subtitleLabel.Margin = new Thickness(subtitleLabel.Margin.Left, subtitleLabel.Margin.Top, subtitleLabel.Margin.Right + AccessoryWidth, subtitleLabel.Margin.Bottom);
                optionalLabel.Margin = new Thickness(optionalLabel.Margin.Left, optionalLabel.Margin.Top, optionalLabel.Margin.Right + AccessoryWidth, optionalLabel.Margin.Bottom);
            }
        }
        Grid customBorderView;

        // The border is a grid filled with the border colour and padded by borderWidth, so the row
        // content sits inset by 2 on every side and the colour shows as a frame.
        if (designStylePage.List.ItemHasBorder)
        {
            var customBorder = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemBorderColor),
                Padding = borderWidth
            };
            customBorder.Add(mainLayout);
            customBorderView = customBorder;
        }
        else
        {
            customBorderView = mainLayout;
        }

        // The outer grid holds every row at exactly rowHeight, the value HeightToApply multiplies
        // by the number of rows.
        var layoutCorrectedHeigh = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = rowHeight
        };
        if (designStylePage.List.ItemHasBorder)
        {
            // With a border, the item padding becomes the margin outside the frame, with left and
            // right capped at 10: a left padding of 16 becomes 10, while 6 stays 6. The frame's
            // height is rowHeight minus the top and bottom margin.
            customBorderView.Margin = new Thickness(Math.Min(10, designStylePage.List.ItemPaddingPlatform.Left), designStylePage.List.ItemPaddingPlatform.Top, Math.Min(10, designStylePage.List.ItemPaddingPlatform.Right), designStylePage.List.ItemPaddingPlatform.Bottom);
            customBorderView.HeightRequest = rowHeight - customBorderView.Margin.Top - customBorderView.Margin.Bottom;
        }
        else
        {
            // Without a border, the same capped padding goes inside the main grid so its item
            // background also fills the padded area.
            customBorderView.Padding = new Thickness(Math.Min(10, designStylePage.List.ItemPaddingPlatform.Left), designStylePage.List.ItemPaddingPlatform.Top, Math.Min(10, designStylePage.List.ItemPaddingPlatform.Right), designStylePage.List.ItemPaddingPlatform.Bottom);
            customBorderView.HeightRequest = rowHeight - customBorderView.Margin.Top - customBorderView.Margin.Bottom;
        }
        layoutCorrectedHeigh.Add(customBorderView);

        Microsoft.Maui.Graphics.Color separatorColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.SeparatorColor);
        // Separators are drawn only for a colour whose alpha is above zero. A line of
        // SeparatorWidth is pinned to the top and another to the bottom, one level above the
        // content.
        if (separatorColor.Alpha > 0)
        {
            ContentView topSeparator = new ContentView
            {
                BackgroundColor = separatorColor,
                HeightRequest = SeparatorWidth,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                ZIndex = customBorderView.ZIndex + 1,
            };
            ContentView bottomSeparator = new ContentView
            {
                BackgroundColor = separatorColor,
                HeightRequest = SeparatorWidth,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                ZIndex = customBorderView.ZIndex + 1
            };
            layoutCorrectedHeigh.Add(topSeparator);
            layoutCorrectedHeigh.Add(bottomSeparator);
        }

        // The list background shows around a bordered row, in the margin left by the item padding.
        layoutCorrectedHeigh.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.BackgroundColor);
        return layoutCorrectedHeigh;
    }

    /// <summary>
    /// Builds the news row with three columns: an auto icon column, a star column with title over
    /// subtitle, and an auto column with the thumbnail and an optional mask drawn over it. Sizes
    /// follow the same content-height rule as BuildCellView.
    /// </summary>
    public static View BuildCellViewNewsIconLeftImageRight(DesignStylePage designStylePage, DataContentPageElement[] currentElementChilds, int rowHeight)
    {
        var borderWidth = designStylePage.List.ItemHasBorder ? BorderWidth : 0;
        var rowContentHeight = rowHeight - 2 * borderWidth - (designStylePage.List.ItemThumbnailPaddingPlatform.Top + designStylePage.List.ItemThumbnailPaddingPlatform.Bottom + designStylePage.List.ItemPaddingPlatform.Top + designStylePage.List.ItemPaddingPlatform.Bottom);
        var width = rowContentHeight * designStylePage.List.ItemThumbnailWidthRatio;
        var imagePath = "ThumbImageForNews";
        var mainLayout = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemBackgroundColor),
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
            },
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            },
            Padding = 0
        };
        
        // The icon is a square of the content height, bound to the item's NewsIconForNews.
        var thumbIconView = new ImageDefault
        {
            Aspect = Aspect.AspectFit,
            HeightRequest = rowContentHeight,
            WidthRequest = rowContentHeight,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            BackgroundColor = Colors.Transparent
        };
        thumbIconView.SetBinding(Microsoft.Maui.Controls.Image.SourceProperty, "NewsIconForNews");


        var thumb = new ImageDefault()
        {
            Aspect = designStylePage.List.ItemThumbnailFit ? Aspect.AspectFit : Aspect.AspectFill,
            HeightRequest = rowContentHeight,
            WidthRequest = width,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            BackgroundColor = Colors.Transparent
        };
        thumb.SetBinding(Microsoft.Maui.Controls.Image.SourceProperty, imagePath);
        
        ImageDefault? imageMask = null;
        // The mask is built only when the news style names one. It has the thumbnail's size and
        // fit region, takes its picture from ImageMaskSource, and is shown per item from
        // ThumbImage like the thumbnail.
        if (designStylePage.News != null && !string.IsNullOrEmpty(designStylePage.News.ImageMask))
        {
            imageMask = new ImageDefault()
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = rowContentHeight,
                WidthRequest = width,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.Transparent,

                Source = designStylePage.News.ImageMaskSource
            };
        }

        var textLabel = new LabelDefault(designStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            FontSize = SpecificUiConstants.ListItemTitleTextSize,
            HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
            VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
            MaxLines = designStylePage.List.ItemTitleLineCount,
            LineBreakMode = Microsoft.Maui.LineBreakMode.WordWrap
        };
        textLabel.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, "TitleListColor");
        textLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, "TitleForList");
        UiHelper.ApplyFontFamily(textLabel, designStylePage.List.ItemTitleFont);

        // The vertical space taken by the border and the item padding. For example, a border of 2
        // with padding 5 and 5 gives 14, so the title height binding gets a DoubleDeltaConverter
        // built with -14.
        double verticalComputingIfEmpty = 2 * borderWidth + designStylePage.List.ItemPaddingPlatform.Top + designStylePage.List.ItemPaddingPlatform.Bottom;
        // A title line count of 0 hides the title and requests zero height, so it takes no row in
        // the inner grid.
        if (designStylePage.List.ItemTitleLineCount == 0)
        {
            textLabel.IsVisible = false;
            textLabel.HeightRequest = 0;
        }
        else
        {
            textLabel.SetBinding(IsVisibleProperty, "TitleForList", converter: new StringVisibilityConverter());
            textLabel.SetBinding(HeightRequestProperty, "TitleHeightForList", converter: new DoubleDeltaConverter(-1 * verticalComputingIfEmpty));
        }

        var subtitleLabel = new LabelDefault(designStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            FontSize = SpecificUiConstants.ListItemSubtitleTextSize,
            VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
            MaxLines = designStylePage.List.ItemSubtitleLineCount,
            LineBreakMode = Microsoft.Maui.LineBreakMode.WordWrap
        };
        subtitleLabel.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, "SubtitleListColor");
        subtitleLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, "SubtitleForList");
        UiHelper.ApplyFontFamily(subtitleLabel, designStylePage.List.ItemSubtitleFont);
        if (designStylePage.List.ItemSubtitleLineCount == 0)
        {
            subtitleLabel.IsVisible = false;
            subtitleLabel.HeightRequest = 0;
        }
        else
        {
            subtitleLabel.SetBinding(IsVisibleProperty, "SubtitleForList", converter: new StringVisibilityConverter());
            subtitleLabel.SetBinding(HeightRequestProperty, "SubtitleHeightForList");
        }

        // With both labels shown, the title stays centred in its row and the subtitle aligns to
        // the top of the row below it.
        if (textLabel.IsVisible && subtitleLabel.IsVisible)
        {
            textLabel.VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            subtitleLabel.VerticalTextAlignment = Microsoft.Maui.TextAlignment.Start;
        }

        // Title in the first auto row and subtitle in the second, so a hidden label leaves no gap.
        var innerLeftGrid = new Grid()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.Transparent,
            RowSpacing = 0,
            ColumnSpacing = 0,
            Padding = 0,
            Margin = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
            }
        };
        if (textLabel.IsVisible)
        {
            innerLeftGrid.Add(textLabel, 0, 0);
        }
        if (subtitleLabel.IsVisible)
        {
            innerLeftGrid.Add(subtitleLabel, 0, 1);
        }

        // Holds the thumbnail and, when present, the mask in one cell, sized to its content.
        var innerRightGrid = new Grid()
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start,
            BackgroundColor = Colors.Transparent,
            RowSpacing = 0,
            ColumnSpacing = 0,
            Padding = 0,
            Margin = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
            },
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
            }
        };
        thumb.Margin = new Thickness(designStylePage.List.ItemThumbnailPaddingPlatform.Left, designStylePage.List.ItemThumbnailPaddingPlatform.Top, designStylePage.List.ItemThumbnailPaddingPlatform.Right, designStylePage.List.ItemThumbnailPaddingPlatform.Bottom);
        // The mask is added after the thumbnail with identical margins, so it lies exactly over
        // it.
        innerRightGrid.Children.Add(thumb);
        if (imageMask != null)
        {
            imageMask.Margin = new Thickness(designStylePage.List.ItemThumbnailPaddingPlatform.Left, designStylePage.List.ItemThumbnailPaddingPlatform.Top, designStylePage.List.ItemThumbnailPaddingPlatform.Right, designStylePage.List.ItemThumbnailPaddingPlatform.Bottom);
            innerRightGrid.Children.Add(imageMask);
            imageMask.SetBinding(IsVisibleProperty, "ThumbImage", converter: new StringVisibilityConverter());
        }
        thumb.SetBinding(IsVisibleProperty, "ThumbImage", converter: new StringVisibilityConverter());
        textLabel.BackgroundColor = Colors.Transparent;
        subtitleLabel.BackgroundColor = Colors.Transparent;
        innerLeftGrid.BackgroundColor = Colors.Transparent;
        // Decided from the whole child array, so either every row has the icon column or none
        // does, and the rows stay aligned. When no child has an icon, column 0 is empty and, being
        // auto, takes no width.
        if (currentElementChilds.Any(c => !string.IsNullOrEmpty(c.NewsIcon)))
        {
            mainLayout.Add(thumbIconView, 0, 0);
        }
        mainLayout.Add(innerLeftGrid, 1, 0);
        mainLayout.Add(innerRightGrid, 2, 0);

        Microsoft.Maui.Controls.View customBorderView;
        if (designStylePage.List.ItemHasBorder)
        {
            var customBorder = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemBorderColor),
                Padding = borderWidth
            };
            customBorder.Add(mainLayout);
            customBorderView = customBorder;
        }
        else
        {
            customBorderView = mainLayout;
        }

        var layoutCorrectedHeigh = new Grid
        {
            HeightRequest = rowHeight
        };
        // Unlike BuildCellView, this applies the full item padding as an outer margin with no cap
        // of 10, with or without a border.
        customBorderView.Margin = designStylePage.List.ItemPaddingPlatform;
        customBorderView.HeightRequest = rowHeight - customBorderView.Margin.Top - customBorderView.Margin.Bottom;
        layoutCorrectedHeigh.Add(customBorderView);

        Microsoft.Maui.Graphics.Color separatorColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.SeparatorColor);
        if (separatorColor.Alpha > 0)
        {
            ContentView topSeparator = new()
            {
                BackgroundColor = separatorColor,
                HeightRequest = SeparatorWidth,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                ZIndex = customBorderView.ZIndex + 1,
            };
            ContentView bottomSeparator = new ContentView
            {
                BackgroundColor = separatorColor,
                HeightRequest = SeparatorWidth,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                ZIndex = customBorderView.ZIndex + 1
            };
            layoutCorrectedHeigh.Add(topSeparator);
            layoutCorrectedHeigh.Add(bottomSeparator);
        }

        return layoutCorrectedHeigh;
    }

    /// <summary>
    /// Only the first selected item is used. An empty selection passes null on.
    /// </summary>
    private void ListViewItemSelectionChanged(object sender, Microsoft.Maui.Controls.SelectionChangedEventArgs args)
    {
        var selectedItem = args.CurrentSelection?.FirstOrDefault();
        ListViewItemCurrentSelectionChanged(selectedItem as DataContentPageElement);
    }

    /// <summary>
    /// Opens the page for a selected row. Simple elements open nothing. Every path, including null
    /// and a returned Simple element, ends by clearing the selection.
    /// </summary>
    private void ListViewItemCurrentSelectionChanged(object? currentSelection)
    {
        var selectedPageElementChild = currentSelection as DataContentPageElement;

        if (selectedPageElementChild != null)
        {
            if (selectedPageElementChild.ElementType.GetValueOrDefault() == ElementType.Simple)
            {
                return;
            }

            // Finds the selected item's parent in the current content. If the parent has calendar
            // adding enabled, the flag is copied onto the child before its page is created.
            var dataContentForCalendar = DataContentSearchHelper.GetParentDataContentPageElementFromId(LogicState.CurrentDataContent, selectedPageElementChild.Id);
            if (dataContentForCalendar is { Element.AddInCalendarEnabled: true })
            {
                selectedPageElementChild.AddInCalendarEnabled = true;
            }
            // Page creation can yield null, in which case nothing is pushed and only the selection
            // is cleared.
            var childPage = PageManager.CreatePageElement(navigation!, null, PageType.Normal, selectedPageElementChild, null, false);
            if (childPage != null)
            {
                childPage.Title = UiHelper.FormatBarTitle(selectedPageElementChild.Title, selectedPageElementChild.DesignStylePageSafe());
                // The push runs on the main thread through UiHelper.BeginInvokeOnMainThreadSafe.
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    await navigation.PushAsync(childPage);
                });
            }
        }
        // Clearing the selection lets the same row be chosen again. If clearing raises
        // SelectionChanged, the empty selection arrives here as null and only reaches this line
        // again.
        CollectionViewDefault.ResetCurrentSelection(CollectionViewDefault);
    }

    private static Microsoft.Maui.Controls.View ExtractViewFromContentView(ContentView contentView)
    {
        if (contentView == null!)
        {
            return contentView;
        }

        Microsoft.Maui.Controls.View contentViewContent = contentView.Content;
        contentView.Content = null;
        return contentViewContent;
    }

    public void ScrollViewScrolled()
    {
    }

    /// <summary>
    /// The parent must apply HeightToApply instead of letting the list measure itself.
    /// </summary>
    public bool HeightMustBeApplied()
    {
        return true;
    }

    /// <summary>
    /// The height is rows times rowHeight plus the rounded header height plus 2. For example, 5
    /// rows of 70 with no header give 352, and a banner of 120.4 adds 120. The favourites refresh
    /// replaces childs and headerHeight, so this follows the current count.
    /// </summary>
    public int HeightToApply()
    {
        return (childs.Length * rowHeight) + (int)Math.Round(headerHeight) + 2;
    }

    /// <summary>
    /// A favourites list rereads its rows when its parent page is activated again. Other lists have
    /// no refresh command here and skip it.
    /// </summary>
    public void ParentActivatedAgain()
    {
        if (currentElementInstance is { Subtype: (int)ElementSubType.Favorite })
        {
            Command.Execute(null);
        }
    }

    /// <summary>
    /// Same reread after a child page is popped, so the rows match the stored favourites again.
    /// </summary>
    public void PageActivatedAfterChildPop()
    {
        if (currentElementInstance is { Subtype: (int)ElementSubType.Favorite })
        {
            Command.Execute(null);
        }
    }

    public void PageDestroyed()
    {
    }

    public void AppearedHook()
    {

    }

    /// <summary>
    /// Grid wrapping one View in a single star column with an auto row, plus a bindable Tag that
    /// the favourite row binds to its item.
    /// </summary>
    private class ViewWithTag : Grid
    {
        public Microsoft.Maui.Controls.View View { get; set; }

        public ViewWithTag()
        {
            VerticalOptions = LayoutOptions.Start;
            HorizontalOptions = LayoutOptions.Fill;
            ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            RowDefinitions.Add(
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

        }

        /// <summary>
        /// Tag holds any object, defaults to null and has no change callback; it is read only when
        /// the row is tapped.
        /// </summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty TagProperty =
                    Microsoft.Maui.Controls.BindableProperty.Create("Tag", typeof(object), typeof(ViewWithTag), default(object),
                        propertyChanged: null);
        public object Tag
        {
            get { return GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }

        /// <summary>
        /// Replaces any existing children with View at row 0, column 0, so View must be set before
        /// this call.
        /// </summary>
        public void PreparerViewContainer()
        {
            Children.Clear();
            this.Add(View, 0, 0);
        }
    }
}
