/*
 * Shows the element's children as swipeable pages of a CarouselView inside a padded, styled grid.
 * When there is more than one child, a dot indicator is added over a translucent strip. Each page
 * is a CarouselViewItem that builds the matching view through ElementManager whenever its binding
 * context becomes a child element. Every built view is recorded in a list shared with the outer
 * element. PageActivatedAfterChildPop and PageDestroyed forward to each recorded view that
 * implements IElementParentPageEvent, and PageDestroyed then empties the list.
 */
#nullable disable

namespace MobileApp.Ui.Elements;

public class CarouselElement : ContentView, IElementParentPageEvent
{
    INavigation navigationLocal;
    DataContentPageElement element;
    IViewElementParent parent;
    Grid grid;
    CarouselView carouselView;
    /// <summary>
    /// The same list instance is handed to every carousel item. It gains one entry per successful
    /// build, including views later replaced in their item grid, until PageDestroyed clears it.
    /// </summary>
    List<View> carouselViewInstantiated = [];

    public CarouselElement(INavigation navigation, IViewElementParent parent, DataContentPageElement element)
    {
        ArgumentNullException.ThrowIfNull(element);

        this.navigationLocal = navigation;
        this.parent = parent;
        this.element = element;

        BuildLayout(element);
    }

    void BuildLayout(DataContentPageElement element)
    {
        DesignStylePage designStylePage = element.DesignStylePageSafe();

        grid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            ColumnDefinitions = new()
            {
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star),
                },
            },
            RowDefinitions = new()
            {
                new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                },
            },
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor),
        };

        grid.Padding = new Thickness(designStylePage.Padding.Left, designStylePage.Padding.Top, designStylePage.Padding.Right, designStylePage.Padding.Bottom);

        carouselView = new CarouselView
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Position = 0,
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor),
            Loop = false,
        };

        ObservableCollection<DataContentPageElement> items = new(this.element.Childs.Select(i => i));

        carouselView.ItemsSource = items;
        // The template makes a new item for each realised cell, and all of them append to the
        // shared list.
        carouselView.ItemTemplate = new DataTemplate(() =>
        {
            var carouselViewItem = new CarouselViewItem(navigationLocal, parent, carouselViewInstantiated);
            return carouselViewItem;
        });

        grid.Add(carouselView);

        // With zero or one child, the default layout is kept and no indicator is added.
        if (this.element.Childs.Length > 1)
        {
            carouselView.PeekAreaInsets = 0;
            carouselView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                ItemSpacing = 0,
                SnapPointsAlignment = SnapPointsAlignment.Center,
                SnapPointsType = SnapPointsType.MandatorySingle,
            };

            var indicatorView = new IndicatorView
            {
                VerticalOptions = LayoutOptions.End,
                IndicatorsShape = IndicatorShape.Circle,
                IndicatorSize = 8,
                HorizontalOptions = LayoutOptions.Center,
                IndicatorColor = Colors.LightGray,
                SelectedIndicatorColor = Colors.DarkGray,
                Margin = new Thickness(0, 5),
                MaximumVisible = 10,
            };

            // A 16-unit-high strip pinned to the bottom and drawn under the dots, added before the
            // indicator so the indicator sits above it.
            var indicatorBackGround = new ContentView { VerticalOptions = LayoutOptions.End, HeightRequest = 16, BackgroundColor = new Color(255, 255, 255, 100) };

            carouselView.IndicatorView = indicatorView;
            grid.Add(indicatorBackGround, 0, 0);
            grid.Add(indicatorView, 0, 0);
        }

        Content = grid;
    }

    public void PageActivatedAfterChildPop()
    {
        // Call PageActivatedAfterChildPop recursively on every instantiated view

        foreach (var v in carouselViewInstantiated)
        {
            var ve = v as IElementParentPageEvent;

            if (ve != null)
            {
                ve.PageActivatedAfterChildPop();
            }
        }
    }

    public void PageDestroyed()
    {
        // Call PageDestroyed recursively on every instantiated view

        foreach (var v in carouselViewInstantiated)
        {
            var ve = v as IElementParentPageEvent;

            if (ve != null)
            {
                ve.PageDestroyed();
            }
        }

        // Cleared after forwarding, so a later call does not reach views that were already torn
        // down.
        carouselViewInstantiated.Clear();
    }

    public void AppearedHook()
    {
    }

    private class CarouselViewItem : ContentView
    {
        Grid grid;
        INavigation navigationContentView;
        IViewElementParent parent;
        List<View> carouselViewInstantiatedContentView;

        public CarouselViewItem(INavigation navigationContentView, IViewElementParent parent, List<View> carouselViewInstantiatedContentView)
        {
            this.navigationContentView = navigationContentView;
            this.parent = parent;
            this.carouselViewInstantiatedContentView = carouselViewInstantiatedContentView;
            this.grid = UiHelper.GridSimpleFill();
            Content = this.grid;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The view is built asynchronously on the main thread, so an item shows nothing until
            // ElementManager returns.
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                // Do not stack ifrmae ! Reuse it !!

                if (BindingContext is DataContentPageElement p)
                {
                    var provider = await ElementManager.CreateViewElement(this.navigationContentView, this.parent, p.ElementType, p.ElementSubType, p);

                    if (provider != null)
                    {
                        this.carouselViewInstantiatedContentView.Add(provider);
                        // The grid is cleared before adding, so a reused item shows only the view
                        // for its current binding context.
                        this.grid.Children.Clear();
                        this.grid.Add(provider);
                    }
                }
            });
        }
    }
}
