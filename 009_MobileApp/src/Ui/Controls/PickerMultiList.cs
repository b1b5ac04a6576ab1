/*
 * Builds a multi-select picker view in which each row shows a PickerItem's text and, when enabled,
 * a switch. The caller constructs it with style and behaviour flags, calls BuildView to create the
 * visual tree and the ListView, then DefineSource and SelectItems to fill and preselect the list.
 * SelectedItems reads back the items whose IsSelected flag is set, and OkClicked and CancelClicked
 * tell the host which bottom button was pressed. Selection lives entirely on the PickerItem
 * objects: row taps, the switches, Clear and Select All all write IsSelected on the shared item
 * list. CleanUp detaches the list handlers and drops the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace MobileApp.Ui.Controls
{
    public class PickerMultiList
    {
        /// <summary>
        /// Static so the nested cell type, which the DataTemplate creates from its type alone, can
        /// reach the style. Each constructor overwrites it, so every cell uses the style of the
        /// most recently constructed picker.
        /// </summary>
        private static DesignStylePage currentDesign;
        private readonly DesignStylePage designStylePage;
        private ListView listView;
        /// <summary>
        /// When false, BuildView returns a hidden view with no modal size set.
        /// </summary>
        private readonly bool displayInModal;
        private readonly bool canClear;
        private readonly bool canSelectAll;
        /// <summary>
        /// When true, rows are toggled through their switch and row taps change nothing; when
        /// false, a row tap flips the item's IsSelected.
        /// </summary>
        private readonly bool useSwitch;
        /// <summary>
        /// Passed unchanged as the ListView's fixed RowHeight.
        /// </summary>
        private readonly int listRowHeight;

        /// <summary>
        /// Both events are raised with null EventArgs, so handlers must not dereference e.
        /// </summary>
        public event EventHandler CancelClicked;       
        public event EventHandler OkClicked;

        /// <summary>
        /// Assigned only in BuildView, so HeaderLabel throws if it is called before BuildView.
        /// </summary>
        private Label headerLabel;

        public PickerMultiList(DesignStylePage designStylePage, bool displayInModal, bool useSwitch, bool canClear, bool canSelectAll, int listRowHeight)
        {
            currentDesign = designStylePage;
            this.designStylePage = designStylePage;
            this.displayInModal = displayInModal;
            this.useSwitch = useSwitch;
            this.canClear = canClear;
            this.canSelectAll = canSelectAll;
            this.listRowHeight = listRowHeight;
        }

        /// <summary>
        /// Can be called before BuildView or more than once, because the handlers are detached only
        /// when a list exists. Clearing ItemsSource drops the list's reference to the caller's
        /// items.
        /// </summary>
        public void CleanUp()
        {
            if(listView != null)
            {
                listView.ItemTapped -= ListViewItemTapped;
                listView.ItemSelected -= ListViewItemSelected;
                listView.ItemsSource = null;
            }
            listView = null;
        }

        /// <summary>
        /// Sets the text shown in the top grid row; BuildView must have run first.
        /// </summary>
        public void HeaderLabel(string headerLabelText)
        {
            headerLabel.Text = headerLabelText;
        }

        /// <summary>
        /// Requires BuildView first, because listView is created there. The caller's own list
        /// becomes the ItemsSource, so later selection changes land on the caller's objects.
        /// </summary>
        public void DefineSource(IList<PickerItem> items)
        {
            foreach (var pickerItem in items)
            {
                // Items with ItemId -1 keep whatever UseSwitch value they already have, so their
                // switch visibility is not driven by this picker.
                if(pickerItem.ItemId != -1)
                {
                    pickerItem.UseSwitch = useSwitch;
                }
            }
            listView.ItemsSource = items;
        }

        /// <summary>
        /// Returns a new list each call. It is empty when BuildView has not run, after CleanUp, or
        /// when ItemsSource is not an IList of PickerItem.
        /// </summary>
        public IList<PickerItem> SelectedItems()
        {
            if(listView != null)
            {
                if (listView.ItemsSource is IList<PickerItem> items)
                {
                    return items
                        .Where(i => i.IsSelected)
                        .ToList();
                }
            }
            return new List<PickerItem>();
        }


        /// <summary>
        /// Marks exactly the items in pickerItems as selected and clears all others, then scrolls.
        /// Requires BuildView and DefineSource to have run, and a non-null argument.
        /// </summary>
        public void SelectItems(IList<PickerItem> pickerItems)
        {
            try
            {
                //Listener aus, um erst am Ende die neue Auswahl zu setzen.
                listView.ItemSelected -= ListViewItemSelected;

                var firstPickerItem = pickerItems.FirstOrDefault();
                // An empty argument, or one whose first entry has ItemId -1, is treated as a clear
                // and scrolls to the first row instead. For example, with rows A, B and C, passing
                // [B] scrolls B into view, and passing [] scrolls to A.
                if (firstPickerItem != null && firstPickerItem.ItemId != -1)
                    listView.ScrollTo(firstPickerItem, ScrollToPosition.MakeVisible, false);
                else
                {
                    //Im Falle eines Clears wird nach oben gescrollt
                    if (listView.ItemsSource is IList<PickerItem> items && items.Count > 0)
                        listView.ScrollTo(items[0], ScrollToPosition.MakeVisible, false);
                }

                // Membership is decided by Contains on the passed list, so items must be equal by
                // the PickerItem type's equality, not merely share the same text.
                if (listView.ItemsSource is IList<PickerItem> p)
                {
                    foreach (var pI in p)
                    {
                        if (pickerItems.Contains(pI))
                        {
                            pI.IsSelected = true;
                        }
                        else
                            pI.IsSelected = false;
                    }
                }

                return;
            }
            finally
            {
                // Runs even if scrolling or selecting throws, so the handler removed above is
                // reattached exactly once.
                listView.ItemSelected += ListViewItemSelected;
            }
        }
        
        /// <summary>
        /// Builds the whole tree and creates listView, so it must run before DefineSource,
        /// SelectItems or HeaderLabel. Calling it again replaces listView and headerLabel with new
        /// instances.
        /// </summary>
        public View BuildView()
        {
            // Row 0 holds the header, row 1 the Clear and Select All buttons, row 2 the list, and
            // row 3 the Cancel and Ok buttons. Only the list row takes the remaining height.
            var grd = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)}, //Description
                },
                RowDefinitions = {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Auto) }, //Modal Header
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}, //List
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)}
                }
            };

            var listBackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.BackgroundColor);
            var itemTitleTextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor);
            var itemDetailTextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor);
            var itemPress = DesignStyleHelper.ConvertFromHex(designStylePage.List.BackgroundColor);

            // Uses the list background and title text colours so the header matches the rows below
            // it.
            headerLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Padding = new Thickness(5, 10, 5, 10),
                FontSize = 19,
                BackgroundColor = listBackgroundColor,
                TextColor = itemTitleTextColor,
                FontAttributes = FontAttributes.Bold
            };
            grd.Children.Add(headerLabel, 0, 0);
            
            //Diese Listview zeigt die Elemente an.
            listView = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.BackgroundColor),
                HeightRequest = UiHelper.DeviceHeight * 0.7,

                Footer = new StackLayout
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 0
                },

                SeparatorVisibility = SeparatorVisibility.None,
                RowHeight = listRowHeight
                
            };

            // Each row is a PickerListCell whose bindings read the row's PickerItem.
            listView.ItemTemplate = new DataTemplate(typeof(PickerListCell));
            listView.ItemTapped += ListViewItemTapped;
            listView.ItemSelected += ListViewItemSelected;
            grd.Children.Add(listView, 0, 2);

            //Buttons ganz unten
            var stkBody = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10
            };

            var btnCancelColor = DesignStyleHelper.ConvertFromHex(designStylePage.Button.TextColor);
            var btnCancelBackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Button.BackgroundColor);
            // Despite its variable name, this button shows the Cancel text and raises
            // CancelClicked.
            var btnOk = new ButtonViewDefault(designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = Resources.GlobalResources.Cancel,
                    TextColor = btnCancelColor,
                    BackgroundColor = btnCancelBackgroundColor,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button))
                }
            };
            // A click is dropped whenever CheckDoubleTap returns false.
            btnOk.Button.Clicked += (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                    return;
                CancelClicked?.Invoke(this, null);
            };

            stkBody.Children.Add(btnOk);

            // Despite its variable name, this button shows the Ok text and raises OkClicked. It
            // shares the Cancel button's colours.
            var btnHide = new ButtonViewDefault(designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = Resources.GlobalResources.Ok,
                    TextColor = btnCancelColor,
                    BackgroundColor = btnCancelBackgroundColor,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button))
                }
            };
            btnHide.Button.Clicked += (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                    return;
                OkClicked?.Invoke(this, null);
            };

            stkBody.Children.Add(btnHide);
            grd.Children.Add(stkBody, 0, 3);

            var stkBodyTwo = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10
            };

            // Clear and Select All use the button colours swapped: the button text colour as
            // background and the button background colour as text.
            var btnClear = new ButtonViewDefault(designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            btnClear.Button.HorizontalOptions = LayoutOptions.FillAndExpand;
            btnClear.Button.Text = Resources.GlobalResources.DialogMultiClear;
            btnClear.Button.Padding = new Thickness(10, 0);
            btnClear.Button.TextColor = btnCancelBackgroundColor;
            btnClear.Button.FontSize = 14;
            btnClear.Button.BackgroundColor = btnCancelColor;
            btnClear.Button.Clicked += (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                    return;
                // Deselects every item, including those with ItemId -1. The list is not scrolled.
                if (listView.ItemsSource is IList<PickerItem> p)
                {
                    foreach (var pi in p)
                    {
                        pi.IsSelected = false;
                    }
                }
            };

            // The button is built either way but added to the layout only when allowed, so row 1
            // stays empty when both flags are false.
            if (canClear)
                stkBodyTwo.Children.Add(btnClear);

            var btnSelectAll = new ButtonViewDefault(designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            btnSelectAll.Button.HorizontalOptions = LayoutOptions.FillAndExpand;
            btnSelectAll.Button.Text = Resources.GlobalResources.DialogMultiSelectAll;
            btnSelectAll.Button.Padding = new Thickness(10, 0);
            btnSelectAll.Button.TextColor = btnCancelBackgroundColor;
            btnSelectAll.Button.FontSize = 14;
            btnSelectAll.Button.BackgroundColor = btnCancelColor;
            btnSelectAll.Button.Clicked += (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                    return;
                if (listView.ItemsSource is IList<PickerItem> p)
                {
                    // Items with ItemId -1 are skipped, so Select All never selects them, whereas
                    // Clear does reset them.
                    foreach (var pI in p.Where(pi => pi.ItemId != -1))
                    {
                        pI.IsSelected = true;
                    }
                }
            };
            
            if (canSelectAll)
                stkBodyTwo.Children.Add(btnSelectAll);

            grd.Children.Add(stkBodyTwo, 0, 1);

            // The one-unit padding over the button background colour shows as a border around the
            // grid, and the horizontal margin insets it from the screen edges.
            var contentV = new ContentView
            {
                Content = grd,
                BackgroundColor = btnCancelBackgroundColor,
                Padding = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0)
            };
            // The outer view fills its parent with a backdrop colour around the framed, vertically
            // centred grid. It is the view returned to the caller.
            var contentView = new ContentView
            {
                Content = contentV,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#C0808080"),
                IsVisible = displayInModal
            };
            
            // In modal mode the view is limited to 90 percent of the device width and height.
            if(displayInModal)
            {
                contentView.WidthRequest = UiHelper.DeviceWidth * 0.9;
                contentView.HeightRequest = UiHelper.DeviceHeight * 0.9;
            }

            return contentView;
        }

        private void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {

        }

        /// <summary>
        /// Tapping a row only toggles the item when switches are off, because in switch mode the
        /// switch's two-way binding sets IsSelected itself.
        /// </summary>
        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is PickerItem selectedElement )
            {
                if (!useSwitch)
                    ElementSelectionChanged(selectedElement);
            }
            // Clearing the selection raises ItemSelected again with a null item, which the type
            // check above ignores. It also lets the same row be tapped again to toggle it back.
            listView.SelectedItem = null;
        }

        /// <summary>
        /// Flips the flag, so tapping a selected row deselects it and tapping it again selects it.
        /// </summary>
        private void ElementSelectionChanged(PickerItem selectedElement)
        {
            if (selectedElement != null)
            {
                selectedElement.IsSelected = !selectedElement.IsSelected;
            }
        }

        /// <summary>
        /// Row layout with an auto-width switch column and a label filling the rest.
        /// </summary>
        private class PickerListCell : ViewCell
        {
            /// <summary>
            /// Baut einzelne Zellen
            /// </summary>
            public PickerListCell()
            {
                View = BuildCellView();
            }

            private View BuildCellView()
            {
                
                var grdInner = new Grid
                {
                    Margin = 0,
                    Padding = 0,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowDefinitions = {
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    },
                };
                // Visibility follows the item's UseSwitch flag. IsToggled is bound two-way to
                // IsSelected, so toggling the switch writes straight back to the item.
                var swi = new CustomSwitch
                {
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White,
                    Margin = new Thickness(5,0) 
                };
                swi.SetBinding(VisualElement.IsVisibleProperty, nameof(PickerItem.UseSwitch));
                swi.SetBinding(Switch.IsToggledProperty, nameof(PickerItem.IsSelected), BindingMode.TwoWay);
                grdInner.Children.Add(swi, 0, 0);

                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Padding = new Thickness(10, 0),
                
                };
                // Reads the font from the static style, because the cell has no reference to its
                // picker instance.
                UiHelper.ApplyFontFamily(label, currentDesign.Text.Font);
                // Text, size, colours, weight and alignment all come from the PickerItem, so each
                // item controls its own appearance.
                label.SetBinding(Label.TextProperty, nameof(PickerItem.ItemText));
                label.SetBinding(Label.FontSizeProperty, nameof(PickerItem.TextSize));
                label.SetBinding(Label.TextColorProperty, nameof(PickerItem.TextColor));
                label.SetBinding(VisualElement.BackgroundColorProperty, nameof(PickerItem.TextBackgroundColor));
                label.SetBinding(Label.FontAttributesProperty, nameof(PickerItem.TextFontAttributes));
                label.SetBinding(Label.HorizontalTextAlignmentProperty, nameof(PickerItem.TextHorizontalTextAlignment));
                grdInner.Children.Add(label, 1, 0);

                return grdInner;
            }
        }


    }
}
