/*
 * Builds a picker dialog: a list of PickerItem rows above a row of Clear, Cancel and OK buttons,
 * wrapped in a bordered box on a tinted backdrop. BuildView creates the ListView and keeps it in a
 * field, and SelectedItem, SelectItem and DefineSource work on that field, so before BuildView
 * they return null or leave the list alone. The selection is mirrored onto the items' IsSelected
 * flags through previousSelectedItem, so the flag moves to the newly selected item. The buttons,
 * or a list selection when auto-close is on, raise OkClicked or CancelClicked, and the caller then
 * reads SelectedItem. CleanUp detaches the handlers and drops the list, and a BuildView that runs
 * after CleanUp does not keep its list.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Essentials;
using MobileApp.Resources;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Container;
using MobileApp.Logic;
using MobileApp.Ui.Helper;

namespace MobileApp.Ui.Controls
{
    public class PickerList
    {
        /// <summary>
        /// Static, so it is shared by all instances. It is written by the constructor and BuildView
        /// and read by PickerListCell when a row is created, so rows use the design of the picker
        /// constructed or built most recently.
        /// </summary>
        private static DesignStylePage currentDesign;
        /// <summary>
        /// May be null; BuildView then falls back to the default page design.
        /// </summary>
        private DesignStylePage designStylePage;
        private ListView listView;
        /// <summary>
        /// The item whose IsSelected was last set to true, kept so that ApplyToPreviousSelected can
        /// clear that flag when another item is chosen.
        /// </summary>
        private PickerItem previousSelectedItem;

        /// <summary>
        /// When true, the OK button is left out and choosing a row raises OkClicked at once.
        /// </summary>
        private bool autoCloseAfterSelection;
        /// <summary>
        /// Controls whether the returned backdrop is visible and whether it is sized to 90% of the
        /// device.
        /// </summary>
        private bool displayInModal;

        /// <summary>
        /// When true, the Clear button is added to the button row.
        /// </summary>
        private bool canClear;
        private int listRowHeight;
        /// <summary>
        /// Set by CleanUp and checked at the end of BuildView.
        /// </summary>
        private bool isCleanedUp;

        /// <summary>
        /// Both events pass null event args. OkClicked is also raised by Clear, after the selection
        /// is emptied.
        /// </summary>
        public event EventHandler CancelClicked;
        public event EventHandler OkClicked;

        public PickerList(DesignStylePage designStylePage, bool autoCloseAfterSelection, bool displayInModal, bool canClear, int listRowHeight)
        {
            currentDesign = designStylePage;
            this.designStylePage = designStylePage;
            this.autoCloseAfterSelection = autoCloseAfterSelection;
            this.displayInModal = displayInModal;
            this.canClear = canClear;
            this.listRowHeight = listRowHeight;
        }

        /// <summary>
        /// Wraps text in dashes, so "Red" becomes "- Red -". Null or empty text is returned
        /// unchanged.
        /// </summary>
        public static string PickerSelector(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return "- " + text + " -";
        }

        /// <summary>
        /// Unhooks the list's handlers and its ItemsSource, then drops the references. After this,
        /// SelectedItem returns null and SelectItem and DefineSource find no list to change.
        /// </summary>
        public void CleanUp()
        {
            this.isCleanedUp = true;

            if (this.listView != null)
            {
                this.listView.ItemTapped -= this.ListViewItemTapped;
                this.listView.ItemSelected -= this.ListViewItemSelected;
                this.listView.ItemsSource = null;
            }

            this.listView = null;
            this.previousSelectedItem = null;
        }

        /// <summary>
        /// Clearing previousSelectedItem means the next selection will not reset the IsSelected
        /// flag of an item from the old source. The new items reach the list only if BuildView has
        /// already run.
        /// </summary>
        public void DefineSource(IList<PickerItem> items)
        {
            this.previousSelectedItem = null;

            if (this.listView != null)
            {
                this.listView.ItemsSource = items;
            }
        }

        /// <summary>
        /// Null when no list exists, when nothing is selected, or when the selection is not a
        /// PickerItem.
        /// </summary>
        public PickerItem SelectedItem()
        {
            return this.listView?.SelectedItem as PickerItem;
        }

        /// <summary>
        /// Selects an item from code without running ListViewItemSelected, so auto-close does not
        /// raise OkClicked. The IsSelected flags are still updated.
        /// </summary>
        public void SelectItem(PickerItem pickerItem)
        {
            if (this.listView == null)
            {
                return;
            }

            try
            {
                // Detached so that setting SelectedItem does not run the selection handler. The
                // finally block reattaches it even if scrolling throws.
                this.listView.ItemSelected -= this.ListViewItemSelected;

                this.listView.SelectedItem = pickerItem;

                // A null item, or one with ItemId -1, scrolls to the first row instead of to
                // itself.
                if (pickerItem != null && pickerItem.ItemId != -1)
                {
                    this.listView.ScrollTo(pickerItem, ScrollToPosition.MakeVisible, false);
                }
                else
                {
                    // The cast works only when the source implements IList<PickerItem>. Otherwise
                    // no scroll happens.
                    var itemsSource = this.listView.ItemsSource as IList<PickerItem>;

                    if (itemsSource != null && itemsSource.Count > 0)
                    {
                        this.listView.ScrollTo(itemsSource[0], ScrollToPosition.MakeVisible, false);
                    }
                }

                // The handler is detached here, so the flags have to be updated explicitly.
                this.ApplyToPreviousSelected(pickerItem);
            }
            finally
            {
                this.listView.ItemSelected += this.ListViewItemSelected;
            }
        }

        /// <summary>
        /// Lays out a one-column grid. Row 0 (star) holds the list and takes the remaining height,
        /// and row 1 (auto) holds the buttons at their own height.
        /// </summary>
        public View BuildView()
        {
            if (this.designStylePage == null)
            {
                this.designStylePage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
                currentDesign = this.designStylePage;
            }

            Grid innerGrid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    },
                    new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    }
                }
            };

            // The list asks for 70% of the device height, so 800 gives 560.
            ListView listView = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(this.designStylePage.List.BackgroundColor),
                HeightRequest = UiHelper.DeviceHeight * 0.7,
                SeparatorVisibility = SeparatorVisibility.None,
                RowHeight = this.listRowHeight,
                Footer = new StackLayout
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 0
                }
            };

            // Each row gets a PickerListCell whose bindings resolve against that row's PickerItem.
            listView.ItemTemplate = new DataTemplate(typeof(PickerListCell));
            listView.ItemTapped += this.ListViewItemTapped;
            listView.ItemSelected += this.ListViewItemSelected;

            innerGrid.Children.Add(listView, 0, 0);

            var stack = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10
            };

            // These colors are shared by all three buttons. The background color also draws the
            // one-unit border of cw2.
            var buttonTextColor = DesignStyleHelper.ConvertFromHex(this.designStylePage.Button.TextColor);
            var buttonBackgroundColor = DesignStyleHelper.ConvertFromHex(this.designStylePage.Button.BackgroundColor);

            var clearButton = new ButtonViewDefault(this.designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = GlobalResources.DateDialogClear,
                    TextColor = buttonTextColor,
                    BackgroundColor = buttonBackgroundColor,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button))
               }
            };

            // Clearing the selection raises ItemSelected with null, which the selection handler
            // ignores. OkClicked then lets the caller read a null SelectedItem. The handler stops
            // early when DoubleTapChecker.CheckDoubleTap returns false.
            clearButton.Button.Clicked += delegate
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }

                if (this.listView != null)
                {
                    this.listView.SelectedItem = null;
                }

                OkClicked?.Invoke(this, null);
            };

            // The Clear button is always created but is shown only when canClear is true.
            if (this.canClear)
            {
                stack.Children.Add(clearButton);
            }

            ButtonViewDefault cancelButton = new ButtonViewDefault(this.designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = GlobalResources.Cancel,
                    TextColor = buttonTextColor,
                    BackgroundColor = buttonBackgroundColor,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button))
                }
            };

            cancelButton.Button.Clicked += delegate
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }

                CancelClicked?.Invoke(this, null);
            };

            stack.Children.Add(cancelButton);

            var okButton = new ButtonViewDefault(this.designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = GlobalResources.Ok,
                    TextColor = buttonTextColor,
                    BackgroundColor = buttonBackgroundColor,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button))
                }
            };

            okButton.Button.Clicked += delegate
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }

                OkClicked?.Invoke(this, null);
            };

            // With auto-close on, selecting a row takes the place of the OK button.
            if (!this.autoCloseAfterSelection)
            {
                stack.Children.Add(okButton);
            }

            innerGrid.Children.Add(stack, 0, 1);

            // Padding of 1 with the button background color forms a thin frame around the grid,
            // which sits 20 units in from each side.
            ContentView cw2 = new ContentView
            {
                Content = innerGrid,
                BackgroundColor = buttonBackgroundColor,
                Padding = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0)
            };

            // The outer view is the tinted backdrop around the framed dialog. When displayInModal
            // is false it is returned hidden.
            ContentView backGroundContentView = new ContentView
            {
                Content = cw2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#C0808080"),
                IsVisible = this.displayInModal
            };

            // For example, a 400 by 800 device gives a 360 by 720 backdrop.
            if (this.displayInModal)
            {
                backGroundContentView.WidthRequest = UiHelper.DeviceWidth * 0.9;
                backGroundContentView.HeightRequest = UiHelper.DeviceHeight * 0.9;
            }

            // If CleanUp has already run, the new list is not stored and its handlers are removed
            // again, so the returned view shows a list that is not connected to this picker.
            if (!this.isCleanedUp)
            {
                this.listView = listView;
            }
            else
            {
                listView.ItemTapped -= this.ListViewItemTapped;
                listView.ItemSelected -= this.ListViewItemSelected;
            }

            return backGroundContentView;
        }

        private void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
        }

        /// <summary>
        /// Null selections are ignored, which covers the Clear button. With auto-close on,
        /// OkClicked is raised with a null sender, whereas the buttons pass this.
        /// </summary>
        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selectedElement = e.SelectedItem as PickerItem;

            if (selectedElement != null)
            {
                ApplyToPreviousSelected(selectedElement);

                if (this.autoCloseAfterSelection)
                {
                    OkClicked.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Moves the IsSelected flag. If previous is A (ItemId 3) and B (ItemId 5) is selected, A
        /// becomes false, B becomes true and previous becomes B. If the old and new items share an
        /// ItemId, the old flag is kept. A null selection clears the old flag and stores null.
        /// </summary>
        private void ApplyToPreviousSelected(PickerItem selectedElement)
        {
            if (this.previousSelectedItem != null)
            {
                if (selectedElement == null || this.previousSelectedItem.ItemId != selectedElement.ItemId)
                {
                    this.previousSelectedItem.IsSelected = false;
                }
            }

            if (selectedElement != null)
            {
                selectedElement.IsSelected = true;
            }

            this.previousSelectedItem = selectedElement;
        }

        /// <summary>
        /// Row cell: a single-cell grid holding one label whose text and styling come from
        /// bindings.
        /// </summary>
        private class PickerListCell : ViewCell
        {
            public PickerListCell()
            {
                this.View = this.BuildCellView();
            }

            private View BuildCellView()
            {
                Grid innerGrid = new Grid
                {
                    Margin = 0,
                    Padding = 0,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        }
                    },
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition
                        {
                            Height = new GridLength(1, GridUnitType.Star)
                        }
                    }
                };

                var row = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Padding = new Thickness(10, 0)
                };

                // The font is read from the static design when the cell is created, not from the
                // picker that owns the list.
                UiHelper.ApplyFontFamily(row, PickerList.currentDesign.Text.Font);
                // These property names must match public properties on PickerItem, which is each
                // row's BindingContext.
                row.SetBinding(Label.TextProperty, "ItemText");
                row.SetBinding(Label.FontSizeProperty, "TextSize");
                row.SetBinding(Label.TextColorProperty, "TextColor");
                row.SetBinding(Label.BackgroundColorProperty, "TextBackgroundColor");
                row.SetBinding(Label.FontAttributesProperty, "TextFontAttributes");
                row.SetBinding(Label.HorizontalTextAlignmentProperty, "TextHorizontalTextAlignment");

                innerGrid.Children.Add(row);

                return innerGrid;
            }
        }
    }
}
