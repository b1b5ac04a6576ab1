/*
 * Builds the side drawer menu: a header with a background image overlaid by the current user's
 * account name and account code, a separator line, and a list of menu items from a MenuViewModel.
 * Each row is a custom cell that shows a bound icon glyph and a label. A template selector gives a
 * recoloured variant to the row whose MenuType matches the list's SelectedItem. Tapping a row
 * swaps the list's ItemsSource for a fresh item list, so every row is templated again against the
 * new selection. The owning RootPage sets SelectedItem and listens for selection changes.
 */
using Xamarin.Forms;
using MobileApp.Resx;
using ValtaTra.Engage.Portable;

namespace MobileApp
{
    public class MenuView : MainBaseContentPage
    {
        /// <summary>
        /// Default row cell: Item mirrors the binding context, and cellLayout holds the horizontal
        /// row that the selected variant recolours.
        /// </summary>
        public class CustomMenuCell : ExtViewCell
        {
            public MenuListItem Item { get; set; }
            public StackLayout cellLayout { get; set; }

            public CustomMenuCell()
            {
                initializeTemplateLayout();
            }
            /// <summary>
            /// Builds the row with the icon label first and the text label second.
            /// CustomSelectedMenuCell depends on this order when it indexes Children[0] and
            /// Children[1]. The two labels bind to ItemIcon and ItemLabel on the row's
            /// MenuListItem.
            /// </summary>
            public void initializeTemplateLayout()
            {
                //Setup View for this cell
                HighlightSelection = false;

                StackLayout wrapper = new StackLayout()
                {
                    Padding = new Thickness(10, 15, 0, 15),
                    Spacing = 20,
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = (Color)Application.Current.Resources["MenuDrawerBG"],
                };

                cellLayout = wrapper;

                Label iconLabel = new Label();
                iconLabel.SetBinding(Label.TextProperty, new Binding("ItemIcon"));
                iconLabel.Style = Application.Current.Resources["MenuDrawerIconStyle"] as Style;
                iconLabel.FontFamily = "FontAwesome";
                iconLabel.HorizontalOptions = LayoutOptions.Start;
                iconLabel.VerticalOptions = LayoutOptions.Center;
                cellLayout.Children.Add(iconLabel);

                Label txt = new Label();
                txt.SetBinding(Label.TextProperty, new Binding("ItemLabel"));
                txt.Style = Application.Current.Resources["MenuDrawerLabelStyle"] as Style;
                txt.HorizontalOptions = LayoutOptions.Center;
                txt.VerticalOptions = LayoutOptions.Center;
                cellLayout.Children.Add(txt);

                View = cellLayout;
                // On tap, the hosting ListView has its ItemsSource cleared and then replaced by a
                // fresh MenuViewModel list. This makes it build every cell again, so the template
                // selector re-applies the selected colours. The new items are different objects
                // from the current SelectedItem, so only the selector's MenuType comparison can
                // still find the selected row.
                Tapped += delegate
                {
                    // If the cell has no parent view yet, the cast yields null and the tap does
                    // nothing.
                    var lv = (Xamarin.Forms.ListView)View?.ParentView;
                    if (lv != null)
                    {
                        lv.ItemsSource = "";
                        lv.ItemsSource = new MenuViewModel().MenuListItems;
                    }
                };
            }
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                // The cast is direct, so binding anything other than a MenuListItem or null throws
                // here.
                Item = (MenuListItem)BindingContext;
            }
        }
        /// <summary>
        /// Highlighted variant for the selected row: same layout, with the row background, icon
        /// colour and label colour taken from the selected-item resources.
        /// </summary>
        public class CustomSelectedMenuCell : CustomMenuCell
        {
            public CustomSelectedMenuCell()
            {
                initializeTemplateLayout();
                cellLayout.BackgroundColor = (Color)Application.Current.Resources["SelectedMenuItemBG"];
                ((Label)cellLayout.Children[0]).TextColor = (Color)Application.Current.Resources["SelectedMenuItemIcon"];
                ((Label)cellLayout.Children[1]).TextColor = (Color)Application.Current.Resources["SelectedMenuItemLabel"];
            }
        }

        private class CustomDataTemplateSelector : DataTemplateSelector
        {
            private readonly DataTemplate cellTemplate;
            private readonly DataTemplate selectedCellTemplate;

            public CustomDataTemplateSelector()
            {
                // Each template creates a new cell of the given type for every row it is applied
                // to.
                cellTemplate = new DataTemplate(typeof(CustomMenuCell));
                selectedCellTemplate = new DataTemplate(typeof(CustomSelectedMenuCell));
            }

            /// <summary>
            /// Chooses the highlighted template only when the row item and the list's SelectedItem
            /// are both MenuListItems with the same MenuType. For example, with Payment selected,
            /// the Payment row gets selectedCellTemplate and the Statements row gets cellTemplate.
            /// A null SelectedItem, or a container that is not a ListView, gives every row the
            /// plain template. A row that is not a MenuListItem gets null.
            /// </summary>
            protected override DataTemplate OnSelectTemplate(object cellItem, BindableObject container)
            {
                MenuListItem selectedItem = (container as ListView)?.SelectedItem as MenuListItem;
                MenuListItem listItem = cellItem as MenuListItem;

                if (listItem == null)
                {
                    return null;
                }

                if(selectedItem == null)
                {
                    return cellTemplate;
                }

                if (listItem.MenuType != selectedItem.MenuType)
                {
                    return cellTemplate;
                }

                return selectedCellTemplate;
            }
        }

        private MenuViewModel viewModel;
        public ListView Menu { get; private set; }

        private Color MenuItemBackgroundColor = Color.Transparent;

        RootPage root;

        public MenuView(RootPage root)
        {
            this.root = root;
            var homepagedrawericon = "drawer_btn.png";
            Icon = homepagedrawericon;
            Title = AppResources.AppNameText;
           
            // The same view model instance serves as the binding context and as the source of the
            // list items below.
            BindingContext = viewModel = new MenuViewModel();
            BackgroundColor = (Color)App.Current.Resources["MenuDrawerBG"];

            //Setup User Info DRAWER HEADER            
            Grid coreGridLayout = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };

            // One star row and two equal star columns. The background image and the user info are
            // both placed in cell 0,0 spanning both columns, so the info, added later, is drawn
            // over the image.
            coreGridLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            
            coreGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            coreGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Image bgRes = new Image()
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = "menu_drawer_user_info_bg.png"
            };

            coreGridLayout.Children.Add(bgRes, 0, 0);
            Grid.SetColumnSpan(bgRes, 2);


            // iOS gets a top padding of 23 units, and other platforms get 20.
            StackLayout userInfoLayout = new StackLayout()
            {
                Padding = (Device.RuntimePlatform == "iOS") ? new Thickness(10, 23, 0, 10) : new Thickness(10, 20, 0, 10),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        new StackLayout()
                        {
                        Spacing = 0,
                        VerticalOptions = LayoutOptions.Center,
                        Orientation = StackOrientation.Vertical,
                        Children =
                            {
                                new Label()
                                {
                                    // The first line shows the current user's account name. The
                                    // second shows the decrypted selected account when that result
                                    // is non-null, and otherwise the user's party code. Both read
                                    // CurrentUser through a null-conditional, so a missing user
                                    // gives empty text rather than an exception.
                                    Text = App.CurrentUser?.AccountName,
                                    HorizontalOptions = LayoutOptions.Start,
                                    TextColor = Color.White,
                                    Style = Application.Current.Resources["LabelDescriptionStyle"] as Style,
                                },
                                new Label()
                                {
                                    Text = Security.Decrypt(Settings.SelectedAccount) != null ? Security.Decrypt(Settings.SelectedAccount) : App.CurrentUser?.PartyCode,
                                    HorizontalOptions = LayoutOptions.Start,
                                    TextColor = Color.White,
                                    Style = Application.Current.Resources["LabelDescriptionStyle"] as Style,
                                },
                            }
                        },
                    }
            };

            coreGridLayout.Children.Add(userInfoLayout, 0, 0);
            Grid.SetColumnSpan(userInfoLayout, 2);


            //Add drawer seperator
            BoxView drawerSep = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1,
                HeightRequest = 1,
                Color = (Color)App.Current.Resources["MenuDrawerSeparator"]
            };

            //Add Menu list view
            Menu = new ListView()
            {
                ItemsSource = viewModel.MenuListItems,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                SeparatorColor = (Color)App.Current.Resources["MenuDrawerSeparator"],
                RowHeight = 60
            };
            // Indexing [0] requires the view model to supply at least one item. The selection is
            // set before the template selector is attached, so rows are first built with the first
            // item highlighted. RootPage then replaces this selection with the item for the
            // section it opens.
            Menu.SelectedItem = viewModel.MenuListItems[0];

            CustomDataTemplateSelector itemTemplate = new CustomDataTemplateSelector();
            Menu.ItemTemplate = itemTemplate;

            StackLayout menuLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Children = { coreGridLayout, drawerSep, Menu }
            };
            Content = menuLayout;
        }

        
    }
}
