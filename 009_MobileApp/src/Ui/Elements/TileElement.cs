/*
 * Builds a grid of tappable tiles from the children of one content element and navigates to the
 * linked page or element when a tile is tapped. The constructor first turns the children into
 * GridElement entries, resolving internal links through LogicState.CurrentDataContent. If there is
 * at least one entry, it calls BuildLayout. BuildLayout computes the tile and banner sizes from
 * the DesignStyleTile settings and the device size, storing them in fields. It then calls
 * BuildBanner and BuildGrid, which read those fields, so both must run only after the sizes are
 * set. A tap passes the tile index to TapGestureRecognizer_Tapped, which looks the stored id up
 * again and either reloads the app from the start menu or pushes a page.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.CustomEventArgs;
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Services;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Pages;
using MobileApp.Specific.Ui;

namespace MobileApp.Ui.Elements
{
    public class TileElement : ContentView
    {
        /// <summary>
        /// One tile as the grid sees it: the id used again on tap to find the target, the caption,
        /// and an image path that may be null or empty.
        /// </summary>
        private class GridElement
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public string Image { get; set; }
        }

        /// <summary>
        /// Grid that keeps references to its own image and label; the code shown only assigns these
        /// properties.
        /// </summary>
        private class GridItemLayout : Grid
        {
            public GridItemLayout ItemContainer { get; set; }
            public Microsoft.Maui.Controls.View Image { get; set; }
            public Microsoft.Maui.Controls.Label Label { get; set; }
        }

        private readonly IViewElementParent? parent;
        private readonly DataContentPageElement element;
        /// <summary>
        /// Tiles in display order; BuildGrid places entry i at row i / columnsCount and column i %
        /// columnsCount.
        /// </summary>
        private List<GridElement> childs;
        private DesignStylePage designStylePage;
        private DesignStyleTile designStyleTile;
        /// <summary>
        /// True when the element carries the "menu.startmenu" tag; it removes the top margin from
        /// the height math and turns taps into an app reload instead of a push.
        /// </summary>
        private bool isMainStartPage;
        private bool useBanner;

        /// <summary>
        /// Tile and banner sizes set in BuildLayout and then read by BuildGrid, BuildGridItem and
        /// BuildBanner.
        /// </summary>
        private double elementWidth;
        private double elementHeight;
        private double bannerHeight;
        private double bannerWidth;
        private int bannerPadding;

        /// <summary>
        /// rowsCount is the child count divided by columnsCount, rounded up, so the last row may be
        /// partly empty.
        /// </summary>
        private int columnsCount;
        private int rowsCount;

        private readonly INavigation navigation;

        // ajout-réseau: loading logs display
        private readonly bool displayLoadingLogs = false;
        /// <summary>
        /// Static, so entries added by any code are shared by every instance; each new tile element
        /// copies the current contents into its log label.
        /// </summary>
        public static IList<string> LoadingDebug { get; } = new List<string>();
        /// <summary>
        /// Created only when displayLoadingLogs is true; LoadingDebugLog returns before touching it
        /// otherwise.
        /// </summary>
        private readonly Microsoft.Maui.Controls.Label? loggerLabel = null;
        //fin ajout-réseau

        public TileElement(INavigation navigation, IViewElementParent parent, DataContentPageElement element) : base()
        {
            // parent and element must not be null, while navigation is stored as given and is only
            // used when a tile is tapped.
            this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
            this.element = element ?? throw new ArgumentNullException(nameof(element));
            this.navigation = navigation;

            // The page style and its Tile section are read once here and drive every color, size
            // and position used later.
            designStylePage = this.element.DesignStylePageSafe();
            designStyleTile = designStylePage.Tile;

            isMainStartPage = false;

            // Any tag equal to "menu.startmenu" marks this tile set as the main start page.
            if (element.Tags.Where(t => t == "menu.startmenu").Any())
            {
                isMainStartPage = true;
            }

            childs = new List<GridElement>();

            if (this.element.Childs != null)
            {
                foreach (var c in element.Childs)
                {
                    // Internal links are replaced by their target; a link whose LinkedPageId is 0
                    // or cannot be resolved gets no tile at all.
                    if (c.Type == (int)ElementType.InternalLink) // imbrication
                    {
                        if (c.LinkedPageId != 0)
                        {
                            DataContentBasePageOrElement nextPageOrElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, c.LinkedPageId);

                            // The search result names either an element or a page; the two
                            // branches below store different ids, and the tap handler resolves
                            // each one again through the same helper.
                            if (nextPageOrElement != null && nextPageOrElement.PageOrElementFound)
                            {
                                if (nextPageOrElement.Element != null)
                                {
                                    // Finds the page that owns the linked element, so its TabIcon
                                    // can stand in when the link has no thumbnail.
                                    DataContentPage p = GetDataContentPageFromDataContentPageElementId(nextPageOrElement.Element.Id);

                                    if (p != null)
                                    {
                                        childs.Add(new GridElement()
                                        {
                                            Id = nextPageOrElement.Element.Id,
                                            Title = c.Title,
                                            Image = (c.ThumbImage != null) ? c.ThumbImage : p.TabIcon
                                        });
                                    }
                                    else
                                    {
                                        // No page owns the linked element, so there is no icon to
                                        // fall back on and only the link's own thumbnail is used.
                                        childs.Add(new GridElement()
                                        {
                                            Id = nextPageOrElement.Element.Id,
                                            Title = c.Title,
                                            Image = c.ThumbImage
                                        });
                                    }
                                }
                                else if (nextPageOrElement.Page != null)
                                {
                                    // Link to a page: the id kept is LinkedPageId, and the page's
                                    // TabIcon is used when the link has no thumbnail.
                                    childs.Add(new GridElement()
                                    {
                                        Id = c.LinkedPageId,
                                        Title = c.Title,
                                        Image = (c.ThumbImage != null) ? c.ThumbImage : nextPageOrElement.Page.TabIcon
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other child type becomes a tile with its own id, title and
                        // thumbnail, without lookup.
                        childs.Add(new GridElement()
                        {
                            Id = c.Id,
                            Title = c.Title,
                            Image = c.ThumbImage
                        });
                    }
                }
            }

            // ajout-réseau: log loading steps
            if (displayLoadingLogs)
            {
                // Debug label in small black text that wraps at any character so long log lines
                // stay inside the width.
                loggerLabel = new Microsoft.Maui.Controls.Label()
                {
                    TextColor = Microsoft.Maui.Graphics.Colors.Black,
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Fill,
                    LineBreakMode = Microsoft.Maui.LineBreakMode.CharacterWrap,
                };
                // Seeds the label with every line already in the shared LoadingDebug list.
                loggerLabel.Text += string.Join("\r\n", LoadingDebug) + "\r\n";
            }
            // fin ajout-réseau

            if (childs.Count() != 0)

            {
                // With no tiles BuildLayout is skipped, so Content stays unset and the debug
                // overlay below, which needs a Grid, is never added.
                BuildLayout();
            }

            // ajout-réseau: add logs in Ui
            if (displayLoadingLogs)
            {
                // Overlays a semi-transparent scrolling log on top of the tile layout, spanning
                // all its rows and columns.
                if (Content is Grid grid)
                {
                    Microsoft.Maui.Controls.ScrollView scrollView = new Microsoft.Maui.Controls.ScrollView()
                    {
                        Orientation = Microsoft.Maui.ScrollOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        BackgroundColor = new Microsoft.Maui.Graphics.Color(255, 255, 255, 100),
                        Content = loggerLabel,
                        Padding = 10,
                    };
                    // Adds a row when there is none, so the span passed below is at least one row.
                    if (grid.RowDefinitions.Count == 0)
                    {
                        grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    }
                    grid.AddWithSpan(scrollView, 0, 0, grid.RowDefinitions.Count, grid.ColumnDefinitions.Count);
                }
            }
            // fin ajout-réseau
        }


        /// <summary>
        /// Computes sizes, builds the outer one-column grid with the banner and tile grid stacked
        /// in one cell, and sets it as Content. It must run before BuildBanner and BuildGrid, since
        /// it sets columnsCount, rowsCount, elementWidth, elementHeight, bannerHeight and
        /// useBanner.
        /// </summary>
        private void BuildLayout()
        {
            // prepare bottom padding
            useBanner = false;
            // The bottom padding keeps the tiles clear of the bottom safe area: a fixed value on
            // iOS, and the device hook's value on other platforms.
            int idiomButtonsPanelSpacing = LogicHelper.IsCurrentPlatformiOS ? UiHelper.SafeBottomMarginIos : DependencyService.Get<PlatformsHooks.IDeviceHook>().SafeAreaBottom();
            // Inside a ComplexStackPage, only the last element needs that bottom spacing, since
            // other content follows the tiles.
            if (parent != null && parent is ComplexStackPage c)
            {
                if (!c.IsLastElement(element))
                {
                    idiomButtonsPanelSpacing = 0;
                }
            }

            // The outer grid paints the tile background color and carries the bottom spacing as
            // padding.
            Grid layout = new Grid()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleTile.BackgroundColor),
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                     new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                },
                Padding = new Microsoft.Maui.Thickness(0d, 0d, 0d, idiomButtonsPanelSpacing)
            };

            #region compute size

            // margins
            int actionBarHeight = UiHelper.DeviceOnPlatform(44, 56);
            // The status bar height comes either from the device hook or the fixed value 24,
            // picked by UiHelper.DeviceOnPlatform; it only counts when this is not the main start
            // page.
            int androidStatusBarHeight = UiHelper.DeviceOnPlatform(
                DependencyService.Get<PlatformsHooks.IDeviceHook>().StatusBarHeight(), 24);
            int deviceHeight = (int)Math.Round(UiHelper.DeviceHeight);
            int topMargin = isMainStartPage ? 0 : (actionBarHeight + androidStatusBarHeight);

            columnsCount = designStyleTile.ColumnCount;
            // Example: 7 tiles in 3 columns gives 7 / 3 = 2.33, rounded up to 3 rows.
            rowsCount = (int)Math.Ceiling((double)childs.Count() / (double)columnsCount);

            int marginExtra = 0;
            // A ContactPage parent takes spacing on both sides, so that width is removed before
            // sharing out the columns.
            if (parent is ContactPage)
            {
                marginExtra = 2 * SpecificUiConstants.ContactPageSpacing;
            }
            // Width left after side padding, column gaps and the contact margin, divided evenly
            // among the columns. Example: a width of 360, padding of 10 on each side and 3 columns
            // with a gap of 5 give (360 - 20 - 10) / 3 = 110.
            elementWidth = (UiHelper.DeviceWidth - designStyleTile.ItemPadding.Left - designStyleTile.ItemPadding.Right
                - (columnsCount - 1) * designStyleTile.ColumnSpacing - marginExtra)
                / columnsCount;
            // Height follows the ratio from the style, so 110 wide with ratio 1.2 gives 132 high.
            elementHeight = elementWidth * designStyleTile.ItemDisplayRatio;

            double bannerGridSupplHeight = 0;
            bannerHeight = 0;

            // A banner is shown only when it is enabled and has a path; otherwise bannerHeight
            // stays 0 and the banner adds no height.
            if (designStyleTile.BannerIsVisible && !string.IsNullOrEmpty(designStyleTile.BannerPath))
            {
                useBanner = true;
                bannerPadding = 0;
                bannerHeight = designStyleTile.BannerHeight;
                bannerWidth = UiHelper.DeviceWidth - (2 * bannerPadding);
                bannerGridSupplHeight = bannerHeight + (2 * bannerPadding);
            }

            // hauteur disponible
            double viewHeight = deviceHeight - (LogicHelper.IsCurrentPlatformiOS ? topMargin : 0) - idiomButtonsPanelSpacing;

            // hauteur du contenu
            double contentHeight = designStyleTile.ItemPadding.Top + designStyleTile.ItemPadding.Bottom
                + (rowsCount - 1) * designStyleTile.RowSpacing
                + rowsCount * elementHeight + bannerGridSupplHeight;

            // viewHeight is the screen height minus the bottom spacing, and on iOS also minus
            // topMargin. contentHeight adds the vertical padding, the gaps between rows, all tile
            // heights and the banner. Example: padding 20, 3 rows with a gap of 5 and tiles of 132
            // give 20 + 10 + 396 = 426.
            LoadingDebugLog("viewHeight=" + viewHeight + " contentHeight=" + contentHeight);

            // Negative results are clamped to 0 so the absolute row heights below are never
            // negative.
            if (viewHeight < 0) { viewHeight = 0; }

            if (contentHeight < 0) { contentHeight = 0; }


            #endregion

            VerticalStackLayout vsl1;
            VerticalStackLayout vsl2;
            VerticalStackLayout vsl3;

            // FillHeight makes the layout exactly as tall as the visible area, shrinking tiles
            // when they would not fit.
            if (designStyleTile.FillHeight)
            {
                // si la hauteur du contenu est supérieure à la hauteur disponible il faut réduire
                // la taille des images pour aligner le contenu avec la zone visible de l'écran
                if (viewHeight < contentHeight)
                {
                    // Solves the contentHeight formula for the tile height. Example: a viewHeight
                    // of 400 with the numbers above gives (400 - 20 - 10 - 0) / 3 = 123.3. Only
                    // the height changes, so tiles become less tall than the ratio asks while
                    // keeping their width.
                    elementHeight = (viewHeight
                        - designStyleTile.ItemPadding.Top - designStyleTile.ItemPadding.Bottom
                        - (rowsCount - 1) * designStyleTile.RowSpacing
                        - bannerGridSupplHeight) / rowsCount;
                }

                // One absolute row as tall as the visible area; all stacks below share this single
                // cell.
                layout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(viewHeight, GridUnitType.Absolute) });

                // Inside a SimpleStackPage, the page content takes the tile background color too,
                // so no other color shows around the filled area.
                var p = this.parent as SimpleStackPage;
                if (p != null)
                {
                    if (p.Content is VisualElement vsp)
                    {
                        vsp.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleTile.BackgroundColor);
                    }
                }
            }
            else
            {
                // Without FillHeight, the layout sits at the top and is exactly as tall as the
                // computed content, using the unshrunk tile height.
                layout.VerticalOptions = LayoutOptions.Start;
                layout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(contentHeight, GridUnitType.Absolute) }); // full content expanded

            }

            // background image
            if (!string.IsNullOrEmpty(designStyleTile.BackgroundPicture))
            {
                // Added before the stacks, so the background picture is drawn behind the banner
                // and the tiles.
                Microsoft.Maui.Controls.View bgImage = UiHelper.BuildImage(designStyleTile.BackgroundPicture, ExternalApi.PictureAbsolutePath(designStyleTile.BackgroundPicture), Aspect.AspectFill);
                bgImage.HorizontalOptions = LayoutOptions.Fill;
                bgImage.VerticalOptions = LayoutOptions.Fill;
                layout.Add(bgImage, 0, 0);
            }

            // Three stacks share cell (0,0), aligned to top, center and bottom. Where content goes
            // decides its vertical place.
            vsl1 = new VerticalStackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            vsl2 = new VerticalStackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center
            };

            vsl3 = new VerticalStackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End
            };

            // The banner goes to the bottom stack when BannerPosition is Bottom and to the top
            // stack in every other case. The tile grid goes to the stack matching
            // VerticalPosition.
            switch (designStyleTile.VerticalPosition)
            {
                case DesignStyleVerticalAlignment.Top:
                    if (designStyleTile.BannerPosition == DesignStyleVerticalAlignment.Bottom)
                    {
                        vsl3.Children.Add(BuildBanner());
                    }
                    else
                    {
                        vsl1.Children.Add(BuildBanner());
                    }
                    vsl1.Children.Add(BuildGrid());
                    break;

                case DesignStyleVerticalAlignment.Center:
                    if (designStyleTile.BannerPosition == DesignStyleVerticalAlignment.Bottom)
                    {
                        vsl3.Children.Add(BuildBanner());
                    }
                    else
                    {
                        vsl1.Children.Add(BuildBanner());
                    }
                    vsl2.Children.Add(BuildGrid());
                    break;

                case DesignStyleVerticalAlignment.Bottom:
                    if (designStyleTile.BannerPosition == DesignStyleVerticalAlignment.Bottom)
                    {
                        vsl3.Children.Add(BuildBanner());
                    }
                    else
                    {
                        vsl1.Children.Add(BuildBanner());
                    }
                    vsl3.Children.Add(BuildGrid());
                    break;

                // Any other VerticalPosition value centers the grid, like Center.
                default:
                    if (designStyleTile.BannerPosition == DesignStyleVerticalAlignment.Bottom)
                    {
                        vsl3.Children.Add(BuildBanner());
                    }
                    else
                    {
                        vsl1.Children.Add(BuildBanner());
                    }
                    vsl2.Children.Add(BuildGrid());
                    break;
            }

            // All three stacks are added even when empty, in the same cell of the single row.
            layout.Add(vsl1, 0, 0);
            layout.Add(vsl2, 0, 0);
            layout.Add(vsl3, 0, 0);

            Content = layout;
        }

        /// <summary>
        /// Always returns a stack as tall as bannerHeight, which is 0 without a banner; the image
        /// is added only when useBanner is true.
        /// </summary>
        private VerticalStackLayout BuildBanner()
        {
            VerticalStackLayout vsl = new VerticalStackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = bannerHeight,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleTile.BackgroundColor),
                Padding = bannerPadding,
            };

            // Reads bannerPadding, bannerWidth and bannerHeight, which BuildLayout sets only when
            // the banner is used.
            if (useBanner)
            {
                if (isMainStartPage)
                {
                    vsl.Margin = new Microsoft.Maui.Thickness(
                        0,
                        0,
                        0,
                        0);
                }

                // BannerFillZone takes priority and crops to fill; otherwise a full-width banner
                // is stretched with Fill; otherwise the whole image is fitted inside the zone.
                Aspect aspect = Aspect.AspectFit;

                if (designStyleTile.BannerFillZone)
                {
                    aspect = Aspect.AspectFill;
                }
                else if (designStyleTile.BannerIsFullWidth)
                {
                    aspect = Aspect.Fill;
                }

                var img = UiHelper.BuildImage(
                    designStyleTile.BannerPath,
                    ExternalApi.PictureAbsolutePath(designStyleTile.BannerPath),
                    aspect
                );

                img.HeightRequest = bannerHeight;
                img.VerticalOptions = LayoutOptions.Start;

                // bannerPadding is set to 0 in BuildLayout, so the centered fixed-width branch
                // only applies when that padding is positive.
                if (bannerPadding > 0)
                {
                    img.WidthRequest = bannerWidth;
                    img.HorizontalOptions = LayoutOptions.Center;
                }
                else
                {
                    // -1 clears any requested width, so the Fill option sets the banner width to
                    // the full width of its stack.
                    img.WidthRequest = -1;
                    img.HorizontalOptions = LayoutOptions.Fill;
                }

                // Banner background color shows where the fitted image does not cover its zone.
                img.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleTile.BannerBackgroundColor);

                vsl.Children.Add(img);
            }

            return vsl;
        }

        /// <summary>
        /// Builds a grid with rowsCount by columnsCount equal star cells, using the style's spacing
        /// and item padding. Each filled cell gets a tile from BuildGridItem.
        /// </summary>
        private Grid BuildGrid()
        {
            Grid grid = new Grid()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent,
            };

            DesignStylePadding dsp = designStyleTile.ItemPadding;

            grid.RowSpacing = designStyleTile.RowSpacing;
            grid.ColumnSpacing = designStyleTile.ColumnSpacing;

            // Padding is applied only when the style has an ItemPadding object. The size math in
            // BuildLayout reads it either way.
            if (dsp != null)
            {
                grid.Padding = new Microsoft.Maui.Thickness(dsp.Left, dsp.Top, dsp.Right, dsp.Bottom);
            }

            for (int r = 0; r < rowsCount; r++)
            {
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            }
            for (int c = 0; c < columnsCount; c++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            }

            // Columns are walked first, but the index is computed row-major, so tiles still read
            // left to right and then top to bottom.
            for (int c = 0; c < columnsCount; c++)
            {
                for (int r = 0; r < rowsCount; r++)
                {
                    // Example: with 3 columns, row 1 and column 2 give index 1 * 3 + 2 = 5, the
                    // sixth tile; indexes past the last tile leave empty cells.
                    int index = Convert.ToInt32(r * columnsCount + c);
                    if (index < childs.Count())
                    {
                        // c + r is passed as the parity value that BuildGridItem uses to alternate
                        // background colors in a checkerboard.
                        Microsoft.Maui.Controls.View tileLayout = BuildGridItem(index, elementWidth, elementHeight, c + r);
                        grid.Add(tileLayout, c, r);
                    }
                }
            }

            return grid;
        }

        /// <summary>
        /// Linear search through PagesSorted that returns the first page whose element has the
        /// given id, or null when none matches.
        /// </summary>
        private static DataContentPage GetDataContentPageFromDataContentPageElementId(int id)
        {
            foreach (DataContentPage p in LogicState.CurrentDataContent.PagesSorted())
            {
                if (p.Element != null && p.Element.Id == id)
                {
                    return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps one tile in a border sized to the given width and height, with the image above the
        /// title, and wires a tap to the handler with the tile's index.
        /// </summary>
        private Border BuildGridItem(int index, double width, double height, int n)
        {
            GridElement ge = childs[index];

            // Odd parity uses ItemBackgroundColor and even parity uses
            // ItemAlternateBackgroundColor, so the tile at row 0 and column 0 (n = 0) gets the
            // alternate color and its right neighbor (n = 1) gets the main one.
            Border border = new Border()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = height,
                WidthRequest = width,
                Padding = LogicHelper.IsCurrentPlatformAndroid ? designStyleTile.ItemBorderSize : 0,
                StrokeThickness = designStyleTile.ItemBorderIsDisplayed ? designStyleTile.ItemBorderSize : 0,
                Stroke = designStyleTile.ItemBorderIsDisplayed ? DesignStyleHelper.ConvertFromHex(designStyleTile.ItemBorderColor) : Microsoft.Maui.Graphics.Colors.Transparent,
                BackgroundColor = (n % 2 != 0) ? DesignStyleHelper.ConvertFromHex(designStyleTile.ItemBackgroundColor) : DesignStyleHelper.ConvertFromHex(designStyleTile.ItemAlternateBackgroundColor)
            };

            // The border is only rounded when the radius is positive; otherwise the default shape
            // is kept.
            if (designStyleTile.ItemRoundCornerRadius > 0)
            {
                border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle() { CornerRadius = designStyleTile.ItemRoundCornerRadius };
            }


            // Inner padding grows with the corner radius so content stays clear of the curve; a
            // radius of 20 gives 20 / 4 + 5 = 10.
            double layoutRatio = designStyleTile.ItemRoundCornerRadius / 4 + 5;

            GridItemLayout layout = new GridItemLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = layoutRatio,
                BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent,
            };
            // The star row gives the image all height the title does not need; the auto row fits
            // the title.
            layout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            layout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
            layout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

            // A tile without an image path gets an empty Image so the cell layout stays the same.
            Microsoft.Maui.Controls.View image = (string.IsNullOrEmpty(ge.Image)) ? new Microsoft.Maui.Controls.Image() : UiHelper.BuildImage(ge.Image, ExternalApi.PictureAbsolutePath(ge.Image), Aspect.AspectFit);
            image.HorizontalOptions = LayoutOptions.Fill;
            image.VerticalOptions = LayoutOptions.Fill;
            layout.Add(image, 0, 0);

            Microsoft.Maui.Controls.Label label = new Microsoft.Maui.Controls.Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                TextColor = DesignStyleHelper.ConvertFromHex(designStyleTile.ItemTitleTextColor),
                Text = ge.Title,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                FontSize = DesignStyleHelper.TextSizePlatform(designStyleTile.ItemTitleTextSize, typeof(Microsoft.Maui.Controls.Label)),
                Margin = 0
            };

            UiHelper.ApplyFontFamily(label, designStyleTile.ItemTitleFont);

            layout.Add(label, 0, 1);

            var tapGestureRecognizer = new TapGestureRecognizer();

            // The closure captures this tile's index, and the handler uses it to read the childs
            // list when tapped.
            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                TapGestureRecognizer_Tapped(this, new IntegerEventArgs(index));
            };

            layout.GestureRecognizers.Add(tapGestureRecognizer);

            layout.ItemContainer = layout;
            layout.Label = label;
            layout.Image = image;

            border.Content = layout;

            return border;
        }

        /// <summary>
        /// Gets the tile index from IntegerEventArgs and looks up the stored id again in the
        /// current data content. It then either asks the App to reload from the start menu or
        /// pushes a new page on navigation.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Needs an IntegerEventArgs with a valid childs index, as built in BuildGridItem.
            IntegerEventArgs i = e as IntegerEventArgs;
            GridElement tile = childs[i.Value];

            if (tile != null)
            {
                DataContentBasePageOrElement selectedPageOrElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, tile.Id);

                if (selectedPageOrElement != null)
                {
                    if (selectedPageOrElement.Element != null)
                    {
                        // On the start menu, the reload is queued on the main thread with the
                        // element id instead of pushing a page onto the current stack.
                        if (isMainStartPage)
                        {
                            UiHelper.BeginInvokeOnMainThreadSafe(() =>
                            {
                                ((App)Application.Current).ReloadAndOpenDefaultMenuEntryAfterMainStartPage(null, selectedPageOrElement.Element.Id);
                            });
                        }
                        else
                        {
                            if(selectedPageOrElement != null && selectedPageOrElement.Element.AddInCalendarEnabled == true)
                            {
                                selectedPageOrElement.Element.AddInCalendarEnabled = true;
                            }
                            // Builds a normal page for the element; nothing is pushed when the
                            // page manager returns null.
                            Page page = MobileApp.Ui.Pages.PageManager.CreatePageElement(
                              navigation,
                              null,
                              PageType.Normal,
                              selectedPageOrElement.Element, null, false);

                            if (page != null)
                            {
                                // The bar title is formatted with the style of the target element,
                                // not this tile element.
                                page.Title = UiHelper.FormatBarTitle(selectedPageOrElement.Element.Title, selectedPageOrElement.Element.DesignStylePageSafe());

                                await navigation.PushAsync(page);
                            }
                        }
                    }
                    else if (selectedPageOrElement.Page != null)
                    {
                        // Here the reload uses the id of the element attached to the found page;
                        // a page without an element is pushed below instead.
                        if (isMainStartPage && selectedPageOrElement.Page.Element != null)
                        {
                            UiHelper.BeginInvokeOnMainThreadSafe(() =>
                            {
                                ((App)Application.Current).ReloadAndOpenDefaultMenuEntryAfterMainStartPage(null, selectedPageOrElement.Page.Element.Id);
                            });
                        }
                        else
                        {
                            // Normal page push for pages reached outside the start menu, or for
                            // any page found without an element.
                            await NavigationHelper.PrepareAndPushPage(navigation, selectedPageOrElement.Page, null, false);
                        }
                    }
                }
            }
        }

        // ajout-réseau: log loading steps
        public void LoadingDebugLog(string text)
        {
            // Appends a time-stamped line to the debug label, to the millisecond. It does nothing
            // unless logging was enabled when the instance was built.
            if (!displayLoadingLogs)
                return;
            loggerLabel.Text += DateTime.Now.ToString("HH:mm:ss.fff") + ":" + text + "\r\n";
        }
        // fin ajout-réseau
    }
}
