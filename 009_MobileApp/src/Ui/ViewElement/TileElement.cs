/*
 * Builds a tile menu view from a content page element: each child becomes a tile that shows an
 * image and a title, and tapping a tile opens the page or element behind it. The constructor turns
 * the element's children into GridElement entries, resolving linked children through the current
 * data content, and then calls BuildLayout if any tiles exist. BuildLayout works out tile, row and
 * banner sizes into fields that BuildBanner, BuildGrid and BuildGridItem read later, so it must
 * set them before it awaits those builders. Each tile's tap captures its index into the child
 * list, and the tap handler resolves that entry's Id again to choose between reloading the app and
 * pushing a page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.DataObjects.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using Xamarin.Forms;
using XamSvg.XamForms;
using System.Collections.Generic;

namespace MobileApp.Ui.ViewElement
{
    /// <summary>
    /// Holds the design styles and the resolved tile list for its whole lifetime; its Content is
    /// set only once BuildLayout finishes, including every image await.
    /// </summary>
    public class TileElement : ContentView
    {
        private readonly IViewElementParent parent;
        private readonly DataContentPageElement element;

        /// <summary>
        /// One entry per tile that could be resolved, in the same order as the element's children;
        /// a tile's position in this list is the index its tap handler uses.
        /// </summary>
        private readonly List<GridElement> childs;
        private readonly DesignStylePage designStylePage;
        private readonly DesignStyleTile designStyleTile;
        /// <summary>
        /// True when the element carries the "menu.startmenu" tag; this removes the bar heights
        /// from the layout, adds a platform top margin to the banner, and makes taps reload the app
        /// rather than push a page.
        /// </summary>
        private readonly bool isMainStartPage;

        /// <summary>
        /// Layout metrics written by BuildLayout and read by the builder methods; they are fields
        /// because BuildBanner, BuildGrid and BuildGridItem take no size arguments.
        /// </summary>
        private bool useBanner;
        private double elementWidth;
        private double elementHeight;
        private double bannerHeight;
        private double bannerWidth;
        private int bannerPadding;
        private int columnsCount;
        private int rowsCount;

        /// <summary>
        /// Both arguments are required; a null parent or element throws ArgumentNullException
        /// before any style or child is read.
        /// </summary>
        public TileElement(IViewElementParent parent, DataContentPageElement element)
        {
            this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
            this.element = element ?? throw new ArgumentNullException(nameof(element));

            designStylePage = this.element.DesignStylePageSafe();
            designStyleTile = designStylePage.Tile;

            isMainStartPage = false;
            // The tag is matched exactly, and one occurrence of it is enough.
            if (this.element.Tags.Count((t) => t == "menu.startmenu") > 0)
                isMainStartPage = true;

            childs = new List<GridElement>();

            if (this.element.Childs != null)
            {
                foreach (var c in element.Childs)
                {
                    // Children whose Type is 22 are resolved through their LinkedPageId; every
                    // other child becomes a tile from its own Id, Title and ThumbImage. A Type 22
                    // child with LinkedPageId 0, or one whose lookup finds nothing, is left out of
                    // the tiles.
                    if (c.Type == 22)
                    {
                        if (c.LinkedPageId != 0)
                        {
                            var pageOrElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, c.LinkedPageId);

                            if (pageOrElement != null && pageOrElement.PageOrElementFound)
                            {
                                // When the link resolves to an element, the tile keeps that
                                // element's Id. The page that owns the element supplies a TabIcon
                                // fallback when the child has no ThumbImage.
                                if (pageOrElement.Element != null)
                                {
                                    var page = GetDataContentPageFromDataContentPageElementId(pageOrElement.Element.Id);

                                    if (page != null)
                                    {
                                        childs.Add(new GridElement()
                                        {
                                            Id = pageOrElement.Element.Id,
                                            Title = c.Title,
                                            Image = c.ThumbImage != null ? c.ThumbImage : page.TabIcon
                                        });
                                    }
                                    else
                                    {
                                        // No page owns the linked element, so only the child's
                                        // ThumbImage is available, and it may be null.
                                        childs.Add(new GridElement()
                                        {
                                            Id = pageOrElement.Element.Id,
                                            Title = c.Title,
                                            Image = c.ThumbImage
                                        });
                                    }
                                }
                                else if (pageOrElement.Page != null)
                                {
                                    // When the link resolves to a page, the tile Id is the
                                    // LinkedPageId itself. The tap handler passes that Id to the
                                    // same search helper, so it resolves back to the page.
                                    childs.Add(new GridElement()
                                    {
                                        Id = c.LinkedPageId,
                                        Title = c.Title,
                                        Image = c.ThumbImage != null ? c.ThumbImage : pageOrElement.Page.TabIcon
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        childs.Add(new GridElement()
                        {
                            Id = c.Id,
                            Title = c.Title,
                            Image = c.ThumbImage
                        });
                    }
                }
            }

            // With no tiles, BuildLayout never runs and Content stays unset, so the view shows
            // nothing.
            if (childs.Count != 0)
                BuildLayout();
        }

        /// <summary>
        /// Computes the sizes first, then builds the optional background picture, the banner and
        /// the tile grid. It places three stack layouts in the single cell of one full-size grid
        /// and assigns the result to Content.
        /// </summary>
        private async void BuildLayout()
        {
            useBanner = false;

            var fullViewGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleTile.BackgroundColor),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            // DeviceOnPlatform picks the first or the second value per platform; the status bar
            // height for the first case comes from the IDeviceHook dependency service.
            var toolBarHeight = UiHelper.DeviceOnPlatform(44, 56);
            var statusBarHeight = UiHelper.DeviceOnPlatform(Xamarin.Forms.DependencyService.Get<IDeviceHook>().StatusBarHeight(), 24);

            var deviceHeight = (int)Math.Round(UiHelper.DeviceHeight);
            // On the main start page the bars are counted as zero height, so the tiles can use the
            // full device height.
            var toolBarAndStatusBarHeight = (isMainStartPage ? 0 : (toolBarHeight + statusBarHeight));

            columnsCount = designStyleTile.ColumnCount;
            // Rows round up so that a partial last row still gets a row. For example, 7 tiles in 3
            // columns give ceil(7/3) = 3 rows.
            rowsCount = (int)Math.Ceiling((double)childs.Count / columnsCount);

            // Tile width is the device width minus the side padding and the gaps between columns,
            // split evenly. For example, width 360, padding 10 and 10, and 3 columns with spacing
            // 5 give (360 - 20 - 10) / 3 = 110, and with an ItemDisplayRatio of 1.2 the height is
            // 132.
            elementWidth = (UiHelper.DeviceWidth - designStyleTile.ItemPadding.Left - designStyleTile.ItemPadding.Right - (columnsCount - 1) * designStyleTile.ColumnSpacing) / columnsCount;
            elementHeight = elementWidth * designStyleTile.ItemDisplayRatio;

            double bannerTotalSize = 0;
            bannerHeight = 0;

            // The banner counts only when it is both visible and has a path. Otherwise
            // bannerHeight stays 0, and BuildBanner still returns a layout, just an empty one with
            // a height request of 0.
            if (designStyleTile.BannerIsVisible && !string.IsNullOrEmpty(designStyleTile.BannerPath))
            {
                useBanner = true;
                bannerPadding = 0;
                bannerHeight = designStyleTile.BannerHeight;
                bannerWidth = UiHelper.DeviceWidth - 2 * bannerPadding;
                bannerTotalSize = bannerHeight + 2 * bannerPadding;
            }

            // The bar heights are subtracted only when the runtime platform is "iOS"; on other
            // platforms the whole device height is available.
            var deviceTopBottomMargins = deviceHeight - (Xamarin.Forms.Device.RuntimePlatform == "iOS" ? toolBarAndStatusBarHeight : 0);
            // This is the height the tiles need at their width-derived size: vertical padding, the
            // gaps between rows, every row of tiles, and the banner.
            var tileAlltotalHeight = designStyleTile.ItemPadding.Top + designStyleTile.ItemPadding.Bottom + (rowsCount - 1) * designStyleTile.RowSpacing + (rowsCount * elementHeight) + bannerTotalSize;

            if (designStyleTile.FillHeight)
            {
                // With FillHeight on, tiles shrink only when they would overflow and never grow.
                // For example, 640 available, padding 10 and 10, 4 rows with spacing 5, a banner
                // of 100 and tile height 132 need 663, so the tile height becomes (640 - 20 - 15 -
                // 100) / 4 = 126.25.
                if (deviceTopBottomMargins < tileAlltotalHeight)
                {
                    elementHeight = (deviceTopBottomMargins - designStyleTile.ItemPadding.Top - designStyleTile.ItemPadding.Bottom - (rowsCount - 1) * designStyleTile.RowSpacing - bannerTotalSize) / rowsCount;
                }

                // The outer row takes the full available height, so the background colour covers
                // the screen even when the tiles end above it.
                fullViewGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(deviceTopBottomMargins, GridUnitType.Absolute) });

                // The parent's content gets the tile background colour as well, but only for a
                // SimpleStackContent parent whose Content is not null.
                if (parent is SimpleStackContent content)
                    if (content.Content != null)
                        content.Content.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleTile.BackgroundColor);
            }
            else
            {
                // Without FillHeight the row is exactly as tall as the tiles and the banner need,
                // using the unshrunk tile height.
                fullViewGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(tileAlltotalHeight, GridUnitType.Absolute) });
            }

            // The background picture is added to cell (0,0) first, so the stack layouts added to
            // the same cell later draw over it.
            if (!string.IsNullOrEmpty(designStyleTile.BackgroundPicture))
            {
                var img = await UiHelper.BuildImage(designStyleTile.BackgroundPicture, ExternalApi.PictureAbsolutePath(designStyleTile.BackgroundPicture), Aspect.AspectFill);
                img.HorizontalOptions = LayoutOptions.Fill;
                img.VerticalOptions = LayoutOptions.Fill;
                fullViewGrid.Children.Add(img, 0, 0);
            }

            var topStackLayout = new StackLayoutDefault
            { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start };
            var centerStackLayout = new StackLayoutDefault
            { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };
            var bottomStackLayout = new StackLayoutDefault
            { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End };

            // Every branch puts the banner in the bottom stack when BannerPosition is Bottom and
            // in the top stack otherwise. VerticalPosition only chooses which stack receives the
            // grid, and any value not listed falls back to the center stack, as Center does.
            switch (designStyleTile.VerticalPosition)
            {
                case DesignStyleVerticalAlignment.Top:
                    {
                        if (designStyleTile.BannerPosition == DesignStyleVerticalAlignment.Bottom)
                            bottomStackLayout.Children.Add(await BuildBanner());
                        else
                            topStackLayout.Children.Add(await BuildBanner());

                        topStackLayout.Children.Add(await BuildGrid());
                    }
                    break;
                case DesignStyleVerticalAlignment.Center:
                    {
                        if (designStyleTile.BannerPosition == DesignStyleVerticalAlignment.Bottom)
                            bottomStackLayout.Children.Add(await BuildBanner());
                        else
                            topStackLayout.Children.Add(await BuildBanner());

                        centerStackLayout.Children.Add(await BuildGrid());
                    }
                    break;
                case DesignStyleVerticalAlignment.Bottom:
                    {
                        if (designStyleTile.BannerPosition == DesignStyleVerticalAlignment.Bottom)
                            bottomStackLayout.Children.Add(await BuildBanner());
                        else
                            topStackLayout.Children.Add(await BuildBanner());

                        bottomStackLayout.Children.Add(await BuildGrid());
                    }
                    break;
                default:
                    {
                        if (designStyleTile.BannerPosition == DesignStyleVerticalAlignment.Bottom)
                            bottomStackLayout.Children.Add(await BuildBanner());
                        else
                            topStackLayout.Children.Add(await BuildBanner());

                        centerStackLayout.Children.Add(await BuildGrid());
                    }
                    break;
            }

            // All three stacks share the one cell; their Start, Center and End vertical options
            // separate them within the row height set above.
            fullViewGrid.Children.Add(topStackLayout, 0, 0);
            fullViewGrid.Children.Add(centerStackLayout, 0, 0);
            fullViewGrid.Children.Add(bottomStackLayout, 0, 0);

            Content = fullViewGrid;
        }

        /// <summary>
        /// Reads bannerHeight, bannerWidth, bannerPadding and useBanner, so it must run after
        /// BuildLayout has set them for the current design.
        /// </summary>
        private async Task<StackLayout> BuildBanner()
        {
            var bannerLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = bannerHeight,
                WidthRequest = UiHelper.DeviceWidth,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleTile.BackgroundColor),
                Padding = bannerPadding
            };

            if (useBanner)
            {
                if (isMainStartPage)
                {
                    // On the main start page the banner is pushed down by a platform-dependent top
                    // margin of 40 or 0.
                    bannerLayout.Margin = new Thickness(0, UiHelper.DeviceOnPlatform(40, 0), 0, 0);
                }

                // BannerFillZone takes precedence over BannerIsFullWidth; if neither is set, the
                // image keeps its aspect ratio and fits inside the banner.
                var aspect = Aspect.AspectFit;
                if (designStyleTile.BannerFillZone)
                {
                    aspect = Aspect.AspectFill;
                }
                else if (designStyleTile.BannerIsFullWidth)
                {
                    aspect = Aspect.Fill;
                }

                var img = await UiHelper.BuildImage(designStyleTile.BannerPath, ExternalApi.PictureAbsolutePath(designStyleTile.BannerPath), aspect);
                img.HeightRequest = bannerHeight;
                img.WidthRequest = bannerWidth;
                img.HorizontalOptions = LayoutOptions.Center;
                img.VerticalOptions = LayoutOptions.Start;
                img.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleTile.BannerBackgroundColor);
                bannerLayout.Children.Add(img);
            }

            return bannerLayout;
        }

        /// <summary>
        /// Builds a grid of rowsCount equal-star rows and columnsCount equal-star columns, with
        /// spacing and padding taken from the tile style, and fills it with one item per tile.
        /// </summary>
        private async Task<Grid> BuildGrid()
        {
            var gridTile = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
            };

            var padding = designStyleTile.ItemPadding;
            gridTile.RowSpacing = designStyleTile.RowSpacing;
            gridTile.ColumnSpacing = designStyleTile.ColumnSpacing;

            // A null ItemPadding leaves the grid's default padding.
            if (padding != null)
            {
                gridTile.Padding = new Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom);
            }

            for (var i = 0; i < rowsCount; i++)
            {
                gridTile.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }

            for (var i = 0; i < columnsCount; i++)
            {
                gridTile.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            // The outer loop runs over columns, but the index is row-major, so tiles fill left to
            // right and then top to bottom. For example, with 3 columns, cell (column 1, row 2)
            // takes tile 2*3 + 1 = 7.
            for (var i = 0; i < columnsCount; i++)
            {
                for (var j = 0; j < rowsCount; j++)
                {
                    var index = System.Convert.ToInt32(j * columnsCount + i);

                    // Cells after the last tile in the final row stay empty.
                    if (index < childs.Count)
                    {
                        // Passing i + j gives the tile backgrounds a checkerboard pattern in
                        // BuildGridItem.
                        var gridElement = await BuildGridItem(index, elementWidth, elementHeight, i+j);
                        gridTile.Children.Add(gridElement, i, j);
                    }
                }
            }

            return gridTile;
        }

        public class GridElement
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public string Image { get; set; }
        }

        /// <summary>
        /// Scans the sorted pages in order and returns the first whose Element has the given Id.
        /// Pages without an Element are skipped, and null is returned when no page matches.
        /// </summary>
        private DataContentPage GetDataContentPageFromDataContentPageElementId(int id)
        {
            foreach (var page in LogicState.CurrentDataContent.PagesSorted())
            {
                if (page.Element != null)
                    if (page.Element.Id == id)
                        return page;
            }

            return null;
        }

        /// <summary>
        /// Wraps a tile in a FrameExtended sized to the computed tile width and height. Inside is a
        /// two-row grid: a star row for the image and an auto row for the title. Taps on the tile
        /// are bound to the child at index.
        /// </summary>
        private async Task<View> BuildGridItem(int index, double width, double height, int n)
        {
            var gridElement = childs[index];

            var frame = new FrameExtended()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = height,
                WidthRequest = width,
                Padding = Device.RuntimePlatform == "Android" ? designStyleTile.ItemBorderSize : 0,
                StrokeWidth = designStyleTile.ItemBorderIsDisplayed ? designStyleTile.ItemBorderSize : 0,
                HasShadow = false,
                CornerRadius = (float)designStyleTile.ItemRoundCornerRadius,
                BorderColor = designStyleTile.ItemBorderIsDisplayed ? DesignStyleHelper.ConvertFromHex(designStyleTile.ItemBorderColor) : Color.Transparent,
                BackgroundColor = n % 2 != 0 ? DesignStyleHelper.ConvertFromHex(designStyleTile.ItemBackgroundColor) : DesignStyleHelper.ConvertFromHex(designStyleTile.ItemAlternateBackgroundColor),
            };

            // Inner padding grows with the corner radius. For example, a radius of 20 gives 20 / 4
            // + 5 = 10.
            var itemPadding = designStyleTile.ItemRoundCornerRadius / 4 + 5;

            var itemContainer = new GridItemLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = itemPadding,
                BackgroundColor = Color.Transparent
            };

            itemContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            itemContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            itemContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // A tile with no image still gets an empty Image, so the star row and the tap target
            // exist in every case.
            var image = string.IsNullOrEmpty(gridElement.Image) ? new Image() : await UiHelper.BuildImage(gridElement.Image, ExternalApi.PictureAbsolutePath(gridElement.Image), Aspect.AspectFit);
            image.HorizontalOptions = LayoutOptions.Fill;
            image.VerticalOptions = LayoutOptions.Fill;
            itemContainer.Children.Add(image, 0, 0);

            var label = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.End,
                TextColor = DesignStyleHelper.ConvertFromHex(designStyleTile.ItemTitleTextColor),
                Text = gridElement.Title,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = DesignStyleHelper.TextSizePlatform(designStyleTile.ItemTitleTextSize, typeof(Label)),
                Margin = 0
            };

            UiHelper.ApplyFontFamily(label, designStyleTile.ItemTitleFont);

            itemContainer.Children.Add(label, 0, 1);

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The lambda captures this tile's index and passes it wrapped in IntegerEventArgs; the
            // handler reads it back to find the tile's entry in childs.
            tapGestureRecognizer.Tapped += (object sender, EventArgs e) => TapGestureRecognizer_Tapped(this, new Common.Helper.IntegerEventArgs(index));
            itemContainer.GestureRecognizers.Add(tapGestureRecognizer);
            // An SvgImage also gets a ClickedCommand that calls the same handler with the same
            // index, so a tap on the SVG leads to the same navigation as a tap on the container.
            if (image is SvgImage)
                (image as SvgImage).ClickedCommand = new Command(() => TapGestureRecognizer_Tapped(this, new Common.Helper.IntegerEventArgs(index)));

            // The layout keeps references to itself, its image and its label in the GridItemLayout
            // properties.
            itemContainer.ItemContainer = itemContainer;
            itemContainer.Label = label;
            itemContainer.Image = image;

            frame.Content = itemContainer;

            return frame;
        }

        /// <summary>
        /// Resolves the tapped tile's Id through the current data content. For an element, the
        /// start page reloads the app on that element, and any other page pushes a page built for
        /// it. For a page, the start page reloads on the page's element if it has one, and
        /// otherwise the page is prepared and pushed.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Callers always pass IntegerEventArgs; the sender argument is not used.
            var selectedIndex = (e as Common.Helper.IntegerEventArgs).Value;
            var selectedElement = childs[selectedIndex];

            if (selectedElement != null)
            {
                var selectedPageOrElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, selectedElement.Id);

                if (selectedPageOrElement != null)
                {
                    if (selectedPageOrElement.Element != null)
                    {
                        if (isMainStartPage)
                        {
                            // The reload is queued on the main thread and runs after this handler
                            // has returned.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                App app = (App)Application.Current;
                                app.ReloadAndOpenDefaultMenuEntry(null, selectedPageOrElement.Element.Id);
                            });
                        }
                        else
                        {
                            if (selectedPageOrElement != null && selectedPageOrElement.Element.AddInCalendarEnabled)
                            {
                                selectedPageOrElement.Element.AddInCalendarEnabled = true;
                            }

                            // A null result from CreatePageElement means nothing is pushed.
                            var page = PageManager.CreatePageElement(null, Common.Enums.PageType.Normal, selectedPageOrElement.Element);
                            if (page != null)
                            {
                                // The pushed page's bar title comes from the element's own title
                                // and page design style, not from the tile title.
                                page.Title = UiHelper.FormatBarTitle(selectedPageOrElement.Element.Title, selectedPageOrElement.Element.DesignStylePageSafe());
                                await NavigationState.NavigationPage.Navigation.PushAsync(page);
                            }
                        }
                    }
                    else if (selectedPageOrElement.Page != null)
                    {
                        if (isMainStartPage && selectedPageOrElement.Page.Element != null)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                App app = (App)Application.Current;
                                // For a page, its element id is used for the reload; a page
                                // without an element is pushed below instead.
                                app.ReloadAndOpenDefaultMenuEntry(null, selectedPageOrElement.Page.Element.Id);
                            });
                        }
                        else
                        {
                            await NavigationHelper.PrepareAndPushPage(selectedPageOrElement.Page, null, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A Grid used as each tile's content container that also exposes its image and label as
        /// properties.
        /// </summary>
        private class GridItemLayout : Grid
        {
            public GridItemLayout ItemContainer { get; set; }
            public View Image { get; set; }
            public Label Label { get; set; }
        }
    }
}
