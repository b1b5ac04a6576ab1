/*
 * Builds the flyout menu as a Shell. Each menu entry is added as a shell item holding one
 * ShellContent, whose template builds the entry's page through PageManager only when that content
 * is first shown. Flyout items are drawn by MenuEntryCell, bound to their entry. The menu
 * registers itself in NavigationState and listens through WeakReferenceMessenger for show, hide
 * and lock requests and for bar colour changes. When navigation lands on an entry other than the
 * recorded selection, OnNavigated records that entry and tells its already built page that it is
 * active again.
 */
using CommunityToolkit.Maui.Core.Platform;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Navigation.Events;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// The left menu of the content (navigation type MenuDrawer): a shell whose flyout holds the header of
    /// NavigationMenuBuilder, one item per menu entry (NavigationState.MenuSelection.MenuItems, drawn by
    /// MenuEntryCell) and the footer. An entry's page is built by PageManager when the entry is first shown,
    /// with the entry as the menu's selection; pages opened from it push onto the shell's navigation.
    /// </summary>
    public class NavigationMenu : Shell
    {
        private readonly NavigationMenuBuilder builder = new NavigationMenuBuilder();

        public NavigationMenu()
        {
            // Registers this instance in NavigationState before the menu is filled.
            NavigationState.NavigationMenu = this;
            var designStyle = LogicState.CurrentDataContent.DesignStyleSafe();
            FlyoutBehavior = FlyoutBehavior.Flyout;
            FlyoutBackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.BackgroundColor);
            FlyoutHeader = builder.MenuHeader(Navigation);
            FlyoutFooter = NavigationMenuBuilder.MenuFooter;
            ItemTemplate = new DataTemplate(typeof(MenuEntryCell));
            Shell.SetBackgroundColor(this, DesignStyleHelper.ConvertFromHex(designStyle.PageDefault.Bar.BackgroundColor));
            Shell.SetTitleColor(this, DesignStyleHelper.ConvertFromHex(designStyle.PageDefault.Bar.TextColor));

            foreach (var entry in NavigationState.MenuSelection.MenuItems)
            {
                var menuEntry = entry;
                // MenuEntry is itself a shell item, holding one ShellContent whose template calls
                // EntryPage only when the shell first shows it. Pages of entries that are never
                // opened are never built.
                menuEntry.Items.Add(new ShellContent
                {
                    Title = menuEntry.Title,
                    ContentTemplate = new DataTemplate(() => EntryPage(menuEntry)),
                });
                Items.Add(menuEntry);
            }

            // The handlers receive the recipient as menu instead of capturing this, and the weak
            // registration does not keep the menu alive on its own.
            WeakReferenceMessenger.Default.Register<NavigationMenu, InternalEvent>(this, (menu, message) => menu.OnInternalEvent(message));
            WeakReferenceMessenger.Default.Register<NavigationMenu, BarColorChangeEvent>(this, (menu, message) => menu.OnBarColorChange(message));
        }

        /// <summary>
        /// Shows the first entry of the menu.
        /// </summary>
        public void Open()
        {
            // An empty menu leaves the current item unchanged. Because the selection is recorded
            // before CurrentItem, OnNavigated finds them equal and does not activate the page
            // again.
            if (Items.FirstOrDefault() is MenuEntry first)
            {
                NavigationState.MenuSelection.CurrentMenuEntrySelected = first;
                CurrentItem = first;
            }
        }

        protected override void OnNavigated(ShellNavigatedEventArgs args)
        {
            base.OnNavigated(args);
            // Only a change of entry counts. Navigation within the same entry, or to an entry just
            // recorded by Open or EntryPage, is skipped.
            if (CurrentItem is MenuEntry entry && NavigationState.MenuSelection.CurrentMenuEntrySelected != entry)
            {
                NavigationState.MenuSelection.CurrentMenuEntrySelected = entry;
                // Reaches only a page the template has already built that derives from
                // ContentPageExtended; content with no page yet is skipped.
                if (entry.CurrentItem?.CurrentItem is IShellContentController content && content.Page is ContentPageExtended page)
                {
                    page.ContentPageActivatedAgain(Navigation, true);
                }
            }
        }

        private Page EntryPage(MenuEntry entry)
        {
            NavigationState.MenuSelection.CurrentMenuEntrySelected = entry;
            // A null result from PageManager becomes an EmptyPage, because the content template
            // has to return a page.
            var page = PageManager.CreatePageExtendedElement(Navigation, entry) ?? new EmptyPage();
            if (page is ContentPageExtended contentPage)
            {
                contentPage.IsMenuDetailPage = true;
            }

            return page;
        }

        private void OnInternalEvent(InternalEvent message)
        {
            switch (message.Message)
            {
                case InternalEvent.ShowMenu:
                    FlyoutIsPresented = true;
                    break;
                case "HideMenu":
                    FlyoutIsPresented = false;
                    break;
                case "LockUnlockMenu":
                    // A true parameter disables the flyout; false, null or any other value enables
                    // it again. Messages that are not listed are ignored.
                    FlyoutBehavior = message.Parameter is true ? FlyoutBehavior.Disabled : FlyoutBehavior.Flyout;
                    break;
            }
        }

        private void OnBarColorChange(BarColorChangeEvent message)
        {
            Shell.SetBackgroundColor(this, message.BackgroundColor);
            Shell.SetTitleColor(this, message.TextColor);
            // The status bar colour is set through the Community Toolkit's StatusBar, together
            // with the shell bar colours.
            StatusBar.SetColor(message.StatusBackgroundColor);
        }
    }

    /// <summary>
    /// A menu entry in the flyout (the shell's item template, bound to its MenuEntry): icon and title, the
    /// entry's colours and indent.
    /// </summary>
    public class MenuEntryCell : ContentView
    {
        private readonly Grid layout;

        public MenuEntryCell()
        {
            var designStyle = LogicState.CurrentDataContent.DesignStyleSafe();
            var icon = new Image { WidthRequest = 30, HeightRequest = 30, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center };
            // The cell's BindingContext is its MenuEntry, because the shell uses this type as its
            // item template. The converters below turn the icon path and the indent into an image
            // source and a margin.
            icon.SetBinding(Image.SourceProperty, nameof(MenuEntry.IconMenuEntry), converter: new MenuIconConverter());
            var label = new LabelMenuDefault(designStyle.PageDefault);
            label.SetBinding(Label.TextProperty, nameof(MenuEntry.Text));
            layout = new Grid
            {
                ColumnSpacing = 10,
                Padding = designStyle.MenuList.ItemPaddingPlatform,
                ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            };
            layout.SetBinding(BackgroundColorProperty, nameof(MenuEntry.CellBackgroundColor));
            layout.SetBinding(MarginProperty, nameof(MenuEntry.IndentedMargin), converter: new IndentConverter());
            layout.Add(icon, 0, 0);
            layout.Add(label, 1, 0);
            Content = layout;
        }

        public void SetSelected()
        {
            // At most one cell shows the selected colour: the last selected cell is reset first,
            // and then this cell becomes the last.
            NavigationMenuBuilder.LastSelectedCell?.SetUnselected();
            NavigationMenuBuilder.LastSelectedCell = this;
            layout.BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemSelectedBackgroundColor);
        }

        public void SetUnselected()
        {
            layout.BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemBackgroundColor);
        }

        // The icon is a picture of the content's media (downloaded, or online).
        private sealed class MenuIconConverter : IValueConverter
        {
            /// <summary>
            /// A null or empty path gives no image.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
                value is string path && path.Length > 0 ? UiHelper.GetImageSource(path) : null;

            /// <summary>
            /// The bindings here only read from the entry, so converting back throws.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }

        private sealed class IndentConverter : IValueConverter
        {
            /// <summary>
            /// An int indent becomes a left margin; for example, 20 gives Thickness(20, 0, 0, 0).
            /// Any other value gives no indent.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => new Thickness(value is int indent ? indent : 0, 0, 0, 0);

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A page of the menu shown as the menu's detail: its CurrentPage is the entry's page, whose title the
    /// menu's bar shows (MenuSelection.BarTitle).
    /// </summary>
    public class MenuMainDetail : ContentPageExtended
    {
        public MenuMainDetail(INavigation navigation, Page currentPage) : base(navigation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            // The title is copied once from the page given. A null page gives a null title, and
            // later title changes on the page are not picked up.
            CurrentPage = currentPage;
            Title = currentPage?.Title;
        }

        public Page CurrentPage { get; }
    }
}
