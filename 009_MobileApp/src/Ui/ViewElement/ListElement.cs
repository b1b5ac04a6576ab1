/*
 * Builds a Xamarin.Forms list of page elements and picks one of five row layouts (normal, wide
 * thumbnail, favorite with a delete action, news, and news with an icon on the left and an image
 * on the right) from the element and its design style. The constructor resolves the design style
 * page and stores it in static fields, together with the element and its children. The cell
 * classes read those fields through BuildCellView and BuildCellViewNewsIconLeftImageRight, because
 * DataTemplate creates each cell from its type with a parameterless constructor and cannot pass
 * arguments. Rows created after a later ListElement is constructed therefore take that list's
 * style. The constructor also sets the row height, a banner or empty-message header, and tap
 * navigation. For favorites, it reloads the items from FavoritesHandler on pull-to-refresh and
 * after each delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.Converters;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    public class ListElement : ListViewDefault
    {
        /// <summary>
        /// Width in device units of the disclosure accessory that BuildCellView adds at the right
        /// end of a row. The accessory's height is the full platform row height.
        /// </summary>
        internal const int AccessoryWidth = 30;

        /// <summary>
        /// Holds the most recently built favorites list. ListCellFavorite's delete action has no
        /// reference to its own list, so it calls BeginRefresh through this field to reload the
        /// items.
        /// </summary>
        private static Xamarin.Forms.ListView favoriteListViewInstance;

        /// <summary>
        /// For delete element while swipe
        /// </summary>
        public static Xamarin.Forms.ListView FavoriteListView
        {
            get => favoriteListViewInstance;
            set => favoriteListViewInstance = value;
        }

        /// <summary>
        /// Element of the most recently constructed list, or null when a list was built without
        /// one. The constructor checks its WideThumbnails and Subtype to choose the row template.
        /// </summary>
        private static DataContentPageElement currentElementInstance;

        public static DataContentPageElement CurrentElementInstance => currentElementInstance;

        /// <summary>
        /// Children passed to the most recently constructed list.
        /// BuildCellViewNewsIconLeftImageRight scans them to decide whether every row gets a left
        /// icon column.
        /// </summary>
        private static DataContentPageElement[] currentElementChilds;
        public static DataContentPageElement[] CurrentElementChilds => currentElementChilds;

        /// <summary>
        /// Design style resolved by the latest constructor. Every cell builder reads it, so it is
        /// assigned before ItemTemplate and ItemsSource cause any cell to be created.
        /// </summary>
        private static DesignStylePage currentDesignStylePage;
        public static DesignStylePage CurrentDesignStylePage => currentDesignStylePage;

        /// <summary>
        /// Layout variant for BuildCellView. WideThumbnail stretches the image under the text, adds
        /// a gradient and drops the accessory. News binds the image to the news thumbnail. Normal
        /// uses the plain list thumbnail.
        /// </summary>
        public enum CellType
        {
            Normal,
            WideThumbnail,
            News
        }

        /// <summary>
        /// The base call resolves the same style as the assignment below: the news content page
        /// style when forNews is set, else the element's style, else the data content's default
        /// page style. With forNews, parent must be a NewsContent or the cast throws. A null childs
        /// throws ArgumentNullException, but only after the base constructor has run.
        /// </summary>
        public ListElement(DataContentPageElement element, IViewElementParent parent, DataContentPageElement[] childs, bool forNews) :
            base(forNews ? ((NewsContent)parent).ContentPage.DesignStylePageSafe(LogicState.CurrentDataContent) :
                element != null ? element.DesignStylePageSafe() : LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            if (childs == null)
            {
                throw new ArgumentNullException(nameof(childs));
            }

            // The statics are set before any template is assigned, so cells created from this
            // point on read this list's element, children and style.
            currentElementChilds = childs;

            currentElementInstance = element;
            currentDesignStylePage = forNews ? ((NewsContent)parent).ContentPage.DesignStylePageSafe(LogicState.CurrentDataContent) :
                element != null ? element.DesignStylePageSafe() :
                    LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            this.forNews = forNews;
            this.parent = parent;
            this.childs = childs;

            // The colors are converted once and copied onto every child, together with the
            // thumbnail ratio and fit, so each item carries the list-level defaults from this
            // style page.
            var titleListColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemTitleTextColor);
            var subtitleListColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemSubtitleTextColor);
            var optionalInfoListColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemOptionalTextColor);
            foreach (var dataContentPageElement in this.childs)
            {
                dataContentPageElement.TitleListColorDefault = titleListColor;
                dataContentPageElement.SubtitleListColorDefault = subtitleListColor;
                dataContentPageElement.OptionalInfoListColorDefault = optionalInfoListColor;
                dataContentPageElement.ItemThumbnailWidthRatioParentList = currentDesignStylePage.List.ItemThumbnailWidthRatio;
                dataContentPageElement.ItemThumbnailFitParentList = currentDesignStylePage.List.ItemThumbnailFit;
            }

            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            // Without wide thumbnails, the row adds the vertical item padding, because
            // BuildCellView wraps the cell in that padding. Example: row height 80 with padding
            // 8.4 top and 8.4 bottom gives 80 + Math.Round(16.8) = 97. Wide-thumbnail cells use
            // zero outer padding, so their row stays at 80.
            int rowHeight = currentDesignStylePage.List.RowHeightPlatform;
            if (currentElementInstance == null || !currentElementInstance.WideThumbnails)
            {
                rowHeight += (int)Math.Round(
                    currentDesignStylePage.List.ItemPaddingPlatform.Top +
                    currentDesignStylePage.List.ItemPaddingPlatform.Bottom);
            }
            
            RowHeight = rowHeight;

            // News lists take their template from News.NewTemplate. A banner header is shown
            // whenever a BannerPath is set. The NoNews message is set only in the plain news
            // branch, and only when there is neither a banner nor any child.
            if (forNews)
            {
                if (currentDesignStylePage.News != null && currentDesignStylePage.News.NewTemplate == DesignStyleNewTemplateType.IconLeftImageRight)
                {
                    ItemTemplate = new DataTemplate(typeof(ListCellForNewsIconLeftImageRight));

                    if (!string.IsNullOrEmpty(currentDesignStylePage.News.BannerPath))
                    {
                        // The banner image is loaded asynchronously, so the constructor returns
                        // first. Header is assigned on the main thread once BuildBannerPathHeader
                        // completes.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            Header = await BuildBannerPathHeader(currentDesignStylePage.News);
                        });
                    }
                }
                else
                {
                    ItemTemplate = new DataTemplate(typeof(ListCellForNews));

                    if (currentDesignStylePage.News != null && !string.IsNullOrEmpty(currentDesignStylePage.News.BannerPath))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            Header = await BuildBannerPathHeader(currentDesignStylePage.News);
                        });
                    }
                    else if (this.childs.Length == 0)
                    {
                        Header = BuildFavoriteEmptyHeader(GlobalResources.NoNews);
                    }
                }
            }
            else
            {
                // Wide thumbnails take precedence over the Favorite subtype. A favorite element
                // with WideThumbnails set gets the wide template, with no delete action and no
                // reload.
                if (currentElementInstance != null && currentElementInstance.WideThumbnails)
                    ItemTemplate = new DataTemplate(typeof(ListCellWideThumbnail));
                else
                {
                    // A favorites list ignores the childs argument for its items and loads them
                    // from FavoritesHandler. Pull-to-refresh runs the command below, and so does
                    // BeginRefresh from a cell's delete action, since ListView.BeginRefresh
                    // executes RefreshCommand.
                    if (currentElementInstance != null && currentElementInstance.Subtype == (int)ElementSubType.Favorite)
                    {
                        ItemTemplate = new DataTemplate(typeof(ListCellFavorite));

                        // The style is captured in a local so that later refreshes apply this
                        // list's defaults even after another ListElement replaces the static style
                        // page.
                        var listDesign = currentDesignStylePage;
                        IsPullToRefreshEnabled = true;
                        RefreshCommand = new Command(() =>
                        {
                            // The refresh rebuilds the array, reapplies the defaults and rebinds
                            // ItemsSource. EndRefresh must run last so the refresh indicator
                            // stops.
                            this.childs = FavoritesHandler.BuildPageElementFavoriteArray();
                            ApplyListDefaults(this.childs, listDesign);
                            ItemsSource = this.childs;
                            if (this.childs.Length == 0)
                            {
                                Header = BuildFavoriteEmptyHeader(GlobalResources.FavoriteInfo);
                            }
                            EndRefresh();
                        });

                        // Only one favorites list is tracked, so a newly built favorites list
                        // takes over the delete-triggered refresh.
                        FavoriteListView = this;

                        // The field now points at the favorites array rather than the passed
                        // childs. The later ItemsSource assignment and the Focused rebind use this
                        // array, while currentElementChilds keeps the passed one.
                        this.childs = FavoritesHandler.BuildPageElementFavoriteArray();
                        ApplyListDefaults(this.childs, listDesign);
                        ItemsSource = this.childs;
                        if (this.childs.Length == 0)
                        {
                            Header = BuildFavoriteEmptyHeader(GlobalResources.FavoriteInfo);
                        }
                    }
                    else
                        ItemTemplate = new DataTemplate(typeof(ListCell));
                }
            }

            // Tapping an item opens its page, and selection is cleared right away so that no row
            // stays highlighted.
            ItemTapped += ListViewItemTapped;
            ItemSelected += ListViewItemSelected; //Issue : https://bugzilla.xamarin.com/show_bug.cgi?id=16759

            // The source is bound after the template is chosen, so rows are built with the correct
            // cell class.
            ItemsSource = this.childs;

            //Issue : https://bugzilla.xamarin.com/show_bug.cgi?id=16759
            Focused += ListElement_Focused;

            // The hint on how to remove favorites is shown only for a favorites list whose passed
            // childs are non-empty. Android and iOS each get their own text; other platforms get
            // none.
            if (currentElementInstance != null &&
                currentElementInstance.Subtype == (int)ElementSubType.Favorite && childs.Count() > 0)
            {
                var notification = DependencyService.Get<INotificationHook>();
                if (Device.RuntimePlatform == Device.Android)
                {
                    notification.SendToast(GlobalResources.FavoriteRemoveInfoAndroid);
                }

                if (Device.RuntimePlatform == Device.iOS)
                {
                    notification.SendToast(GlobalResources.FavoriteRemoveInfoIos);
                }
            }
        }

        /// <summary>
        /// Does the same stamping as the constructor loop, for arrays loaded from FavoritesHandler.
        /// Unlike the constructor, it converts the hex colors again for each element.
        /// </summary>
        private static void ApplyListDefaults(DataContentPageElement[] elements, DesignStylePage designStylePage)
        {
            foreach (var element in elements)
            {
                element.TitleListColorDefault = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor);
                element.SubtitleListColorDefault = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemSubtitleTextColor);
                element.OptionalInfoListColorDefault = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemOptionalTextColor);
                element.ItemThumbnailWidthRatioParentList = designStylePage.List.ItemThumbnailWidthRatio;
                element.ItemThumbnailFitParentList = designStylePage.List.ItemThumbnailFit;
            }
        }

        /// <summary>
        /// Builds a padded, centered message row in the list's item colors. It serves both the
        /// empty-favorites and the empty-news header. It reads the static CurrentDesignStylePage at
        /// call time, so when called from a refresh it uses the most recently built list's style.
        /// </summary>
        private object BuildFavoriteEmptyHeader(string information)
        {
            var currentDesignStylePage = CurrentDesignStylePage;

            var stackLayout = new StackLayout
            {
                Padding = new Thickness(5, 20, 5, 20),
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemBackgroundColor),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            stackLayout.Children.Add(new LabelViewDefault(currentDesignStylePage)
            {
                Label =
                {
                    Text = information,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemBackgroundColorReal),
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemTitleTextColor),
                    FontSize = SpecificUiConstants.ListItemTitleTextSize,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                }
            });

            return stackLayout;
        }

        /// <summary>
        /// Chooses how the banner scales. BannerFillZone crops with AspectFill and wins over
        /// BannerIsFullWidth, which stretches with Fill. Otherwise the whole image is kept with
        /// AspectFit. The image is as wide as the device and BannerHeight tall.
        /// </summary>
        private async Task<object> BuildBannerPathHeader(DesignStyleNews designStyleNews)
        {
            var canvaAspect = Aspect.AspectFit;

            if (designStyleNews.BannerFillZone)
            {
                canvaAspect = Aspect.AspectFill;
            }
            else if (designStyleNews.BannerIsFullWidth)
            {
                canvaAspect = Aspect.Fill;
            }

            var image = await UiHelper.BuildImage(designStyleNews.BannerPath, ExternalApi.PictureAbsolutePath(designStyleNews.BannerPath), canvaAspect);
            image.HeightRequest = designStyleNews.BannerHeight;
            image.WidthRequest = UiHelper.DeviceWidth;
            image.HorizontalOptions = LayoutOptions.Center;
            image.VerticalOptions = LayoutOptions.Start;
            image.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleNews.BannerBackgroundColor);

            // A transparent wrapper with no padding, so the banner's own background color is the
            // only one shown around the image.
            var stackLayout = new StackLayout
            {
                Padding = 0,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stackLayout.Children.Add(image);

            return stackLayout;
        }

        /// <summary>
        /// Setting SelectedItem to null raises ItemSelected once more with a null item. The handler
        /// then assigns null again, which changes nothing, so the events do not loop.
        /// </summary>
        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            SelectedItem = null;
        }

        #region Issue : https://bugzilla.xamarin.com/show_bug.cgi?id=16759

        private bool forNews;
        private IViewElementParent parent;
        /// <summary>
        /// Items currently bound to the list. For favorites, the constructor and each refresh
        /// replace this array, and the Focused handler rebinds whatever array it holds.
        /// </summary>
        private DataContentPageElement[] childs;

        /// <summary>
        /// Issue : https://bugzilla.xamarin.com/show_bug.cgi?id=16759
        /// </summary>
        private void ListElement_Focused(object sender, FocusEventArgs e)
        {
            ItemsSource = null;
            ItemsSource = childs;
        }
        #endregion

        /// <summary>
        /// Async void because it is an event handler, so exceptions from PushAsync are not observed
        /// by the caller. Simple elements are not navigable and are ignored. Any other element gets
        /// a new page that slides in from the right.
        /// </summary>
        private async void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            if (args.Item is DataContentPageElement element)
            {
                if (element.ElementType == ElementType.Simple)
                {
                    return;
                }

                // This local parent is the element that contains the tapped one, looked up by id
                // in the current data content. It is unrelated to the parent field. A parent with
                // calendar adding enabled turns the flag on for the child, but a disabled parent
                // never clears it.
                var parent = DataContentSearchHelper.GetParentDataContentPageElementFromId(LogicState.CurrentDataContent, element.Id);
                if (parent != null && parent.Element != null)
                {
                    if (parent.Element.AddInCalendarEnabled)
                    {
                        element.AddInCalendarEnabled = true;
                    }
                }

                var elementPage = PageManager.CreatePageElement(null, PageType.Normal, element, null, true, false, PageAnimationType.SlideFromRight);

                if (elementPage != null) //dataContent could be null if slow connection and user click on several portal url
                {
                    // The bar title is formatted with the tapped element's own design style, not
                    // with the list's style.
                    elementPage.Title = UiHelper.FormatBarTitle(element.Title, element.DesignStylePageSafe());
                    await NavigationState.NavigationPage.Navigation.PushAsync(elementPage);
                }
            }
        }

        #region New

        /// <summary>
        /// Each cell class exists only to call a builder with a fixed variant. Their constructors
        /// take no arguments, so all configuration comes from the static fields.
        /// </summary>
        private class ListCell : ViewCell
        {
            public ListCell()
            {
                View = BuildCellView(CellType.Normal);
            }
        }

        private class ListCellWideThumbnail : ViewCell
        {
            public ListCellWideThumbnail()
            {
                View = BuildCellView(CellType.WideThumbnail);
            }
        }

        /// <summary>
        /// A favorite row has a destructive Delete context action. Its CommandParameter is bound to
        /// the row's own binding context, which is the DataContentPageElement.
        /// </summary>
        private class ListCellFavorite : ViewCell
        {
            public ListCellFavorite()
            {
                View = BuildCellView(CellType.Normal);

                var deleteAction = new MenuItem { Text = GlobalResources.Delete, IsDestructive = true };
                deleteAction.SetBinding(MenuItem.CommandParameterProperty, ".");
                deleteAction.Clicked += (sender, e) =>
                {
                    // The favorite is identified by linked page id, sort and subtitle. The static
                    // list is then refreshed so the removed row disappears.
                    var toDelete = (DataContentPageElement)((MenuItem)sender).CommandParameter;
                    FavoritesHandler.RemoveFromFavorites(toDelete.LinkedPageId, toDelete.FavoriteSort, toDelete.FavoriteSubTitle);
                    FavoriteListView.BeginRefresh();
                };
                ContextActions.Add(deleteAction);
            }
        }

        private class ListCellForNews : ViewCell
        {
            public ListCellForNews()
            {
                View = BuildCellView(CellType.News);
            }
        }

        private class ListCellForNewsIconLeftImageRight : ViewCell
        {
            public ListCellForNewsIconLeftImageRight()
            {
                View = BuildCellViewNewsIconLeftImageRight();
            }
        }

        /// <summary>
        /// Visibility is bound to the item's ElementType through ElementTypeVisibilityConverter, so
        /// the disclosure image can differ from row to row. The method always returns true, and the
        /// caller stores that result as hasAccessoryView.
        /// </summary>
        internal static bool AddAccessory(StackLayout mainLayout, double width, double height, Color backgroundColor)
        {
            var accessory = PrepareAccessory(width, height, backgroundColor);
            accessory.SetBinding(IsVisibleProperty, "ElementType", BindingMode.Default, new ElementTypeVisibilityConverter());

            mainLayout.Children.Add(accessory);

            return true;
        }

        /// <summary>
        /// The view is a transparent box of the given size holding the disclosure picture. The box
        /// and the image share the width and height, and the image keeps its aspect inside them.
        /// backgroundColor is only passed on to PlatformHelper.Picture together with the image
        /// name.
        /// </summary>
        internal static ContentView PrepareAccessory(double width, double height, Color backgroundColor)
        {
            //Issue : https://bugzilla.xamarin.com/show_bug.cgi?id=15263
            var accessory = new ContentView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                HeightRequest = height,
                WidthRequest = width
            };

            var image = new ImageDefault()
            {
                Source = PlatformHelper.Picture("accessory_view_disclosure", backgroundColor),
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                HeightRequest = height,
                WidthRequest = width,
                BackgroundColor = Color.Transparent
            };

            accessory.Content = image;

            return accessory;
        }
        #endregion

        /// <summary>
        /// Computes the sizes from the style and builds one row. Example: row height 80, border on
        /// (2 per side) and thumbnail padding 5 top and 5 bottom give titleHeight = 80 − 4 − 10 =
        /// 66. A width ratio of 1.5 then gives a 99-wide thumbnail. For wide thumbnails, the width
        /// is −1, which leaves the width unrequested so that layout constraints decide it.
        /// </summary>
        public static View BuildCellView(CellType type)
        {
            var currentDesignStylePage = CurrentDesignStylePage;

            int borderWidth = currentDesignStylePage.List.ItemHasBorder ? 2 : 0;
            double rowHeight = currentDesignStylePage.List.RowHeightPlatform;
            double titleHeight = rowHeight - 2 * borderWidth -
                                (currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Top +
                                 currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Bottom);

            double thumbnailSize;

            if (type == CellType.WideThumbnail)
                thumbnailSize = -1;
            else
                thumbnailSize = titleHeight * currentDesignStylePage.List.ItemThumbnailWidthRatio;

            // imageName is the binding path for the thumbnail source, so each variant reads a
            // different property of the item.
            string imageName = "ThumbImageForList";

            // The style can hide the accessory for all rows, and wide-thumbnail rows never get
            // one.
            var hasAccessoryView = !currentDesignStylePage.List.IsAccessoryHidden;

            switch (type)
            {
                case CellType.WideThumbnail:
                    imageName = "ThumbImageForListWideThumbnails";
                    hasAccessoryView = false;
                    break;
                case CellType.News:
                    imageName = "ThumbImageForNews";
                    break;
            }

            //
            //Layout : https://stackoverflow.com/questions/28727607/make-a-stacklayout-expand-to-fit-parent
            //Layout Child : https://stackoverflow.com/questions/27123000/strange-xamarin-forms-stacklayout-namely-stacklayout-expands-off-its-parents?rq=1
            //
            var cell = new RelativeLayout()
            {
                IsClippedToBounds = true,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemBackgroundColor)
            };

            // The horizontal row stack, left to right: the thumbnail (normal and news rows only),
            // then the text stack, then the accessory if one is added.
            var layout = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // ItemThumbnailFit keeps the whole picture with AspectFit. Otherwise AspectFill fills
            // the box and crops.
            var image = new ImageDefault
            {
                Aspect = currentDesignStylePage.List.ItemThumbnailFit ? Aspect.AspectFit : Aspect.AspectFill,
                HeightRequest = titleHeight,
                WidthRequest = thumbnailSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            image.SetBinding(CachedImage.SourceProperty, imageName);

            // The line count from the style sizes the label. A count of zero hides the title for
            // every row. Otherwise, visibility follows TitleForList through
            // StringVisibilityConverter and the height comes from TitleHeightForList.
            var titleView = new LabelExtendedViewDefault(currentDesignStylePage.List.ItemTitleLineCount, currentDesignStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 50,
                IsClippedToBounds = true,
                Label =
                {
                    FontSize = SpecificUiConstants.ListItemTitleTextSize,
                    VerticalTextAlignment = TextAlignment.Center
                }
            };
            titleView.Label.VerticalOptions = LayoutOptions.CenterAndExpand;

            titleView.Label.SetBinding(Label.TextColorProperty, new Binding("TitleListColor", BindingMode.Default));
            titleView.Label.SetBinding(Label.TextProperty, new Binding("TitleForList", BindingMode.Default));

            UiHelper.ApplyFontFamily(titleView.Label, currentDesignStylePage.List.ItemTitleFont);

            if (currentDesignStylePage.List.ItemTitleLineCount == 0)
            {
                titleView.IsVisible = false;
            }
            else
            {
                titleView.SetBinding(IsVisibleProperty, new Binding("TitleForList", BindingMode.Default, new StringVisibilityConverter()));
                titleView.SetBinding(HeightRequestProperty, new Binding("TitleHeightForList", BindingMode.Default));
            }

            // The starting height is line count × FontHeightSmall, for example 2 lines give twice
            // FontHeightSmall. When the count is non-zero, the SubtitleHeightForList binding
            // replaces this value.
            var subtitleView = new LabelExtendedViewDefault(currentDesignStylePage.List.ItemSubtitleLineCount, currentDesignStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 50,
                IsClippedToBounds = true,
                HeightRequest = currentDesignStylePage.List.ItemSubtitleLineCount * DataContentPageElement.FontHeightSmall,
                Label =
                {
                    FontSize = SpecificUiConstants.ListItemSubtitleTextSize,
                    VerticalTextAlignment = TextAlignment.End
                }
            };

            subtitleView.Label.SetBinding(Label.TextColorProperty, new Binding("SubtitleListColor", BindingMode.Default));
            subtitleView.Label.SetBinding(Label.TextProperty, new Binding("SubtitleForList", BindingMode.Default));

            UiHelper.ApplyFontFamily(subtitleView.Label, currentDesignStylePage.List.ItemSubtitleFont);

            if (currentDesignStylePage.List.ItemSubtitleLineCount == 0)
            {
                subtitleView.IsVisible = false;
            }
            else
            {
                subtitleView.SetBinding(IsVisibleProperty, new Binding("SubtitleForList", BindingMode.Default, new StringVisibilityConverter()));
                subtitleView.SetBinding(HeightRequestProperty, new Binding("SubtitleHeightForList", BindingMode.Default));
            }

            // The optional-info line follows the same pattern, with its own line count, font and
            // OptionalInfo bindings.
            var optionalView = new LabelExtendedViewDefault(currentDesignStylePage.List.ItemOptionalLineCount, currentDesignStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 50,
                IsClippedToBounds = true,
                HeightRequest = currentDesignStylePage.List.ItemOptionalLineCount * DataContentPageElement.FontHeightSmall,
                Label =
                {
                    FontSize = SpecificUiConstants.ListItemOptionalInfoTextSize,
                    VerticalTextAlignment = TextAlignment.Start
                }
            };

            optionalView.Label.SetBinding(Label.TextColorProperty, new Binding("OptionalInfoListColor", BindingMode.Default));
            optionalView.Label.SetBinding(Label.TextProperty, new Binding("OptionalInfoForList", BindingMode.Default));

            UiHelper.ApplyFontFamily(optionalView.Label, currentDesignStylePage.List.ItemOptionalFont);

            if (currentDesignStylePage.List.ItemOptionalLineCount == 0)
            {
                optionalView.IsVisible = false;
            }
            else
            {
                optionalView.SetBinding(IsVisibleProperty, new Binding("OptionalInfoForList", BindingMode.Default, new StringVisibilityConverter()));
                optionalView.Label.SetBinding(HeightRequestProperty, new Binding("OptionalInfoHeightForList", BindingMode.Default));
            }

            // The text stack fills the space between the thumbnail and the accessory. A view
            // hidden by a zero line count is never added, so it takes no space at all.
            var textStack = new StackLayoutDefault()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true
            };

            // Stack order depends on the application. CO2 shows subtitle, title, then optional
            // info from top to bottom, with the subtitle aligned to the top and the optional info
            // to the bottom. Every other application shows optional info, title, then subtitle.
            if (LogicHelper.CurrentApplication == SpecificApplication.CO2)
            {
                subtitleView.Label.VerticalTextAlignment = TextAlignment.Start;
                if (subtitleView.IsVisible)
                {
                    textStack.Children.Add(subtitleView);
                }
                if (titleView.IsVisible)
                {
                    textStack.Children.Add(titleView);
                }
                optionalView.Label.VerticalTextAlignment = TextAlignment.End;
                if (optionalView.IsVisible)
                {
                    textStack.Children.Add(optionalView);
                }
            }
            else
            {
                if (optionalView.IsVisible)
                {
                    textStack.Children.Add(optionalView);
                }
                if (titleView.IsVisible)
                {
                    textStack.Children.Add(titleView);
                }
                if (subtitleView.IsVisible)
                {
                    textStack.Children.Add(subtitleView);
                }
            }
            // In wide mode, the image and a gradient overlay fill the whole RelativeLayout, and
            // the row stack is added later so it is drawn above them. The gradient shows only when
            // titles are enabled and the item has a title. The item padding moves onto the text
            // stack because the outer view gets none.
            if (type == CellType.WideThumbnail)
            {
                //If the image is wider on left and right, wider thac rowHeigth, it cause a bug towards scrolling (2 empty spaces between rows)
                var gradientLayout = new ImageDefault()
                {
                    Aspect = Aspect.Fill,
                    HeightRequest = currentDesignStylePage.List.RowHeightPlatform,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Fill,
                    Source = PlatformHelper.Picture("gradient")
                };

                if (currentDesignStylePage.List.ItemTitleLineCount > 0)
                {
                    gradientLayout.SetBinding(IsVisibleProperty, new Binding("TitleForList", BindingMode.Default, new StringVisibilityConverter()));
                }
                else
                {
                    gradientLayout.IsVisible = false;
                }

                //
                //Issue : https://github.com/xamarin/Xamarin.Forms/issues/9883#issuecomment-514838056
                //
                textStack.Padding = currentDesignStylePage.List.ItemPaddingPlatform;
                // gradientLayout never sets WidthRequest, so this copies the default −1 and leaves
                // the image width to the RelativeLayout constraint.
                image.WidthRequest = gradientLayout.WidthRequest;
                image.HorizontalOptions = LayoutOptions.Fill;

                cell.Children.Add(image,
                    Constraint.Constant(0),
                    Constraint.Constant(0),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.RelativeToParent(p => p.Height));

                cell.Children.Add(gradientLayout,
                    Constraint.Constant(0),
                    Constraint.Constant(0),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.RelativeToParent(p => p.Height));
            }
            else
            {
                // In normal and news rows, the thumbnail padding becomes the image margin. The
                // image is hidden when the item has no ThumbImage, so the text can use the freed
                // width.
                image.Margin = new Thickness(
                    currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Left,
                    currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Top,
                    currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Right,
                    currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Bottom);

                layout.Children.Add(image);
                image.SetBinding(IsVisibleProperty, new Binding("ThumbImage", BindingMode.Default, new StringVisibilityConverter()));
            }

            // Every text layer is made transparent so the cell's ItemBackgroundColor, set on the
            // RelativeLayout, shows through behind the text.
            optionalView.BackgroundColor = Color.Transparent;
            optionalView.Label.BackgroundColor = Color.Transparent;

            titleView.BackgroundColor = Color.Transparent;
            titleView.Label.BackgroundColor = Color.Transparent;

            subtitleView.BackgroundColor = Color.Transparent;
            subtitleView.Label.BackgroundColor = Color.Transparent;

            textStack.BackgroundColor = Color.Transparent;

            layout.Children.Add(textStack);

            // The outer view paints the list BackgroundColor in the item padding around each row.
            // This padding is what the constructor adds to RowHeight. Wide-thumbnail rows use zero
            // padding here.
            var contentView = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.BackgroundColor),
                Padding = type == CellType.WideThumbnail ? new Thickness(0) : currentDesignStylePage.List.ItemPaddingPlatform
            };

            // The accessory is as tall as the whole platform row and AccessoryWidth wide. It uses
            // the item's real background color.
            if (hasAccessoryView)
            {
                //
                //Issue : https://bugzilla.xamarin.com/show_bug.cgi?id=6581
                //
                hasAccessoryView = AddAccessory(layout, AccessoryWidth, rowHeight, DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemBackgroundColorReal));
            }

            // The row stack fills the RelativeLayout exactly. In wide mode, it is the last child
            // added, so it sits on top of the image and the gradient.
            cell.Children.Add(layout,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            // With a border, a wrapper in the border color with 2 units of padding frames the
            // cell. Those 2 units per side are why titleHeight subtracts 2 × borderWidth.
            if (currentDesignStylePage.List.ItemHasBorder)
            {
                var content = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemBorderColor),
                    Padding = borderWidth
                };

                content.Content = cell;
                contentView.Content = content;
            }
            else
            {
                contentView.Content = cell;
            }

            return contentView;
        }

        /// <summary>
        /// Builds a news row with an optional square icon on the left (titleHeight on each side), a
        /// two-row text grid in the middle, and the thumbnail on the right, optionally covered by a
        /// mask. The sizes use the same arithmetic as BuildCellView: 80 − 4 − 10 = 66 high, and 99
        /// wide at ratio 1.5.
        /// </summary>
        public static View BuildCellViewNewsIconLeftImageRight()
        {
            var currentDesignStylePage = CurrentDesignStylePage;

            int borderWidth = currentDesignStylePage.List.ItemHasBorder ? 2 : 0;
            double rowHeight = currentDesignStylePage.List.RowHeightPlatform;
            double titleHeight = rowHeight - 2 * borderWidth -
                                 (currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Top +
                                  currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Bottom);

            double thumbnailSize = titleHeight * currentDesignStylePage.List.ItemThumbnailWidthRatio;

            string imageName = "ThumbImageForNews";

            var cell = new RelativeLayout()
            {
                IsClippedToBounds = true,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemBackgroundColor)
            };

            var layout = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var imageNewsIconLeft = new ImageDefault
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = titleHeight,
                WidthRequest = titleHeight,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            imageNewsIconLeft.SetBinding(CachedImage.SourceProperty, "NewsIconForNews");

            var image = new ImageDefault
            {
                Aspect = currentDesignStylePage.List.ItemThumbnailFit ? Aspect.AspectFit : Aspect.AspectFill,
                HeightRequest = titleHeight,
                WidthRequest = thumbnailSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            image.SetBinding(CachedImage.SourceProperty, imageName);

            // The mask exists only when the news style names one. It gets the same size and margin
            // as the thumbnail and shares its grid cell. Because it is added after the thumbnail,
            // it is drawn on top.
            var imageMask = default(ImageDefault);
            if (currentDesignStylePage.News != null && !string.IsNullOrEmpty(currentDesignStylePage.News.ImageMask))
            {
                imageMask = new ImageDefault
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = titleHeight,
                    WidthRequest = thumbnailSize,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    Source = currentDesignStylePage.News.ImageMaskSource,
                };
            }

            // Title and subtitle each start at half the row height. A zero line count hides the
            // title and sets its height to 0.
            var titleView = new LabelExtendedViewDefault(currentDesignStylePage.List.ItemTitleLineCount, currentDesignStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 50,
                HeightRequest = rowHeight / 2,
                IsClippedToBounds = true,
                Label =
                {
                    FontSize = SpecificUiConstants.ListItemTitleTextSize
                }
            };

            titleView.Label.VerticalOptions = LayoutOptions.End;

            titleView.Label.SetBinding(Label.TextColorProperty, new Binding("TitleListColor", BindingMode.Default));
            titleView.Label.SetBinding(Label.TextProperty, new Binding("TitleForList", BindingMode.Default));

            UiHelper.ApplyFontFamily(titleView.Label, currentDesignStylePage.List.ItemTitleFont);

            if (currentDesignStylePage.List.ItemTitleLineCount == 0)
            {
                titleView.IsVisible = false;
                titleView.HeightRequest = 0;
            }
            else
            {
                // When titles are enabled, height and vertical placement follow the item's
                // half-height properties. ZeroLayoutOptionsConverter picks between the two options
                // it is given based on the subtitle's half height, for both the view and its
                // label.
                titleView.SetBinding(IsVisibleProperty, new Binding("TitleForList", BindingMode.Default, new StringVisibilityConverter()));
                titleView.SetBinding(HeightRequestProperty, new Binding("TitleHeightHalfForList", BindingMode.Default));
                titleView.SetBinding(View.VerticalOptionsProperty, new Binding("SubtitleHeightHalfForList", BindingMode.Default, new ZeroLayoutOptionsConverter(LayoutOptions.CenterAndExpand, LayoutOptions.EndAndExpand)));
                titleView.Label.SetBinding(View.VerticalOptionsProperty, new Binding("SubtitleHeightHalfForList", BindingMode.Default, new ZeroLayoutOptionsConverter(LayoutOptions.Center, LayoutOptions.End)));
            }

            var subtitleView = new LabelExtendedViewDefault(currentDesignStylePage.List.ItemSubtitleLineCount, currentDesignStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 50,
                HeightRequest = rowHeight / 2,
                IsClippedToBounds = true,
                Label =
                {
                    FontSize = SpecificUiConstants.ListItemSubtitleTextSize,
                    VerticalTextAlignment = TextAlignment.Start
                }
            };

            subtitleView.Label.VerticalOptions = LayoutOptions.Start;

            subtitleView.Label.SetBinding(Label.TextColorProperty, new Binding("SubtitleListColor", BindingMode.Default));
            subtitleView.Label.SetBinding(Label.TextProperty, new Binding("SubtitleForList", BindingMode.Default));

            UiHelper.ApplyFontFamily(subtitleView.Label, currentDesignStylePage.List.ItemSubtitleFont);

            // The subtitle mirrors the title: zero lines hide it with zero height. Otherwise, its
            // height and placement are bound, with placement taken from the title's half height.
            if (currentDesignStylePage.List.ItemSubtitleLineCount == 0)
            {
                subtitleView.IsVisible = false;
                subtitleView.HeightRequest = 0;
            }
            else
            {
                subtitleView.SetBinding(IsVisibleProperty, new Binding("SubtitleForList", BindingMode.Default, new StringVisibilityConverter()));
                subtitleView.SetBinding(HeightRequestProperty, new Binding("SubtitleHeightHalfForList", BindingMode.Default));
                subtitleView.SetBinding(View.VerticalOptionsProperty, new Binding("TitleHeightHalfForList", BindingMode.Default, new ZeroLayoutOptionsConverter(LayoutOptions.CenterAndExpand, LayoutOptions.EndAndExpand)));
            }

            // One star-width column takes the width left between the icon and the thumbnail. The
            // two auto rows hold the title in row 0 and the subtitle in row 1, and a hidden view
            // is not added at all.
            var textGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = 0,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    },
                    new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    }
                }
            };

            if (titleView.IsVisible) textGrid.Children.Add(titleView, 0, 0);
            if (subtitleView.IsVisible) textGrid.Children.Add(subtitleView, 0, 1);

            // A single auto-sized cell holds the thumbnail and any mask on top of each other.
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = 0,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Auto)
                    }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    }
                }
            };
            image.Margin = new Thickness(
                currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Left,
                currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Top,
                currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Right,
                currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Bottom);

            grid.Children.Add(image);
            if (imageMask != null)
            {
                imageMask.Margin = new Thickness(
                    currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Left,
                    currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Top,
                    currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Right,
                    currentDesignStylePage.List.ItemThumbnailPaddingPlatform.Bottom);
                grid.Children.Add(imageMask);
                imageMask.SetBinding(IsVisibleProperty, new Binding("ThumbImage", BindingMode.Default, new StringVisibilityConverter()));
            }
            // The thumbnail and the mask are both hidden when the item has no ThumbImage, so rows
            // without a picture collapse the right column.
            image.SetBinding(IsVisibleProperty, new Binding("ThumbImage", BindingMode.Default, new StringVisibilityConverter()));

            titleView.BackgroundColor = Color.Transparent;
            titleView.Label.BackgroundColor = Color.Transparent;

            subtitleView.BackgroundColor = Color.Transparent;
            subtitleView.Label.BackgroundColor = Color.Transparent;

            textGrid.BackgroundColor = Color.Transparent;

            // The left icon column is added to every row when at least one child of the latest
            // list has a NewsIcon, so all rows keep the same columns. With no children, Any is
            // false and no row gets the column.
            if(currentElementChilds.Any(c => !string.IsNullOrEmpty(c.NewsIcon)))
            {
                layout.Children.Add(imageNewsIconLeft);
            }
            // The order of adding sets the columns: icon first, then text, then the image on the
            // right. This layout has no accessory.
            layout.Children.Add(textGrid);
            layout.Children.Add(grid);

            // As in BuildCellView, the item padding shows the list background between rows and
            // matches the padding the constructor adds to RowHeight.
            var contentView = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.BackgroundColor),
                Padding = currentDesignStylePage.List.ItemPaddingPlatform
            };

            cell.Children.Add(layout,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            // The border wrapper works as in BuildCellView: 2 units of border color frame the
            // cell, which is why 2 × borderWidth is subtracted from titleHeight.
            if (currentDesignStylePage.List.ItemHasBorder)
            {
                var content = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.List.ItemBorderColor),
                    Padding = borderWidth
                };

                content.Content = cell;
                contentView.Content = content;
            }
            else
            {
                contentView.Content = cell;
            }

            return contentView;
        }
    }
}
