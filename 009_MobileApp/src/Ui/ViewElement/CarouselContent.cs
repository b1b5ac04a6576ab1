/*
 * Shows the child elements of one content element as carousel pages. CarouselDetailCommon renders
 * each child by building that child's page through PageManager and taking over its Content,
 * background and appear/disappear calls. A private CarouselState is the binding context: Items
 * feeds ItemsSource, SelectedItem is bound two-way, and BarTitle follows the selected item's
 * Title. Each change to Items or SelectedItem raises BarTitle, which refreshes this page's title
 * and the navigation page's title; when the selected title is empty, the element's own title is
 * used instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Xamarin.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Container;

namespace MobileApp.Ui.ViewElement
{
    public class CarouselContent : CarouselPageExtended
    {
        /// <summary>
        /// BarTitle is derived from SelectedItem, so both setters raise it alongside their own
        /// change.
        /// </summary>
        private class CarouselState : INotifyPropertyChanged
        {
            private IEnumerable<DataContentPageElement> items;
            public IEnumerable<DataContentPageElement> Items
            {
                get { return items; }
                set
                {
                    items = value;
                    OnPropertyChanged();
                    OnPropertyChanged("BarTitle");
                }
            }

            private object selectedItem;
            public object SelectedItem
            {
                get { return selectedItem; }
                set
                {
                    selectedItem = value;
                    OnPropertyChanged();
                    OnPropertyChanged("BarTitle");
                }
            }

            public string BarTitle
            {
                get
                {
                    if(SelectedItem != null)
                    {
                        // SelectedItem must be a DataContentPageElement here; any other type
                        // throws InvalidCastException.
                        return ((DataContentPageElement)SelectedItem).Title;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private CarouselState carouselState;
        private DataContentPageElement element;
        private IPageHook pageHook = null;

        public CarouselContent(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimationToUse = PageAnimationType.Default)
        {
            pageHook = DependencyService.Get<IPageHook>();
            this.element = contentElement ?? throw new ArgumentNullException("contentElement");

            IsModal = isModal;
            PageAnimationToUse = pageAnimationToUse;

            UiHelper.RefreshNavigationAndStatusBar(contentElement);
            BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Background.BackgroundColor);

            carouselState = new CarouselState();
            carouselState.Items = contentElement.Childs.AsEnumerable();
            // The handler is attached after Items is set, so that first BarTitle change is not
            // relayed; OnAppearing refreshes the title instead.
            carouselState.PropertyChanged += CarouselStatePropertyChanged;
            BindingContext = carouselState;

            this.SetBinding(ItemsSourceProperty, "Items");
            // Two-way, so a swipe writes the new item back into CarouselState and updates
            // BarTitle.
            SetBinding(SelectedItemProperty, new Binding("SelectedItem", BindingMode.TwoWay));
            this.SetBinding(TitleProperty, "BarTitle");
            ItemTemplate = new DataTemplate(() => { return new CarouselDetailCommon(); });
            PageChanged += OnCurrentPageChanged;
        }

        private void CarouselStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BarTitle")
            {
                RefreshPageTitle();
            }
        }

        private void OnCurrentPageChanged(int currentPage)
        {
            // Maps the page index to its item. Setting SelectedItem flows to the state through the
            // two-way binding, and an index past the end makes ElementAt throw.
            SelectedItem = carouselState.Items.ElementAt(currentPage);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            RefreshPageTitle();

            if (pageHook != null)
            {
                pageHook.OnAppearing(IsModal);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (pageHook != null)
            {
                pageHook.OnDisappearing();
            }
        }

        /// <summary>
        /// The selected item's title is formatted without a design style. Only when that formatting
        /// yields an empty title is the element's title used, formatted with the page style.
        /// </summary>
        public void RefreshPageTitle()
        {
            Title = UiHelper.FormatBarTitle(carouselState.BarTitle, null);
            if (string.IsNullOrEmpty(Title))
            {
                Title = UiHelper.FormatBarTitle(element.Title, element.DesignStylePageSafe());
            }

            if (NavigationState.NavigationPage != null)
            {
                NavigationState.NavigationPage.Title = Title;
            }
        }

        public static float MaximalWidth()
        {
            return UiHelper.DeviceWidth;
        }

        /// <summary>
        /// Created once per item by the ItemTemplate; its content appears only when the binding
        /// context becomes a DataContentPageElement.
        /// </summary>
        private class CarouselDetailCommon : ContentPageExtended
        {
            private ContentPageExtended carouselPage = null;
            private DataContentPageElement contentElement;

            public CarouselDetailCommon() : base(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
            {
                BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Background.BackgroundColor);
            }

            protected override void OnAppearing()
            {
                base.OnAppearing();

                if (carouselPage != null)
                {
                    carouselPage.Appeared();
                }
            }

            protected override void OnDisappearing()
            {
                base.OnDisappearing();

                if (carouselPage != null)
                {
                    carouselPage.Disappeared();
                }
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                contentElement = BindingContext as DataContentPageElement;
                View content = null;
                if (contentElement != null)
                {
                    // PageManager must return a ContentPageExtended here, because the next lines
                    // read carouselPage without a null check.
                    carouselPage = PageManager.CreatePageElement(null, PageType.Normal, contentElement, null, false, true) as ContentPageExtended;
                    BackgroundColor = carouselPage.BackgroundColor;
                    BackgroundImageSource = carouselPage.BackgroundImageSource;

                    // The built page's view is moved into this page, and the built page is kept
                    // only to relay Appeared and Disappeared.
                    content = carouselPage.Content;
                    Content = content;

                    // The title binds to the element's TitleForList rather than to Title.
                    this.SetBinding(TitleProperty, "TitleForList");
                }
            }
        }
    }
}
